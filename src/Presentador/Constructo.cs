using System;

namespace Presentador
{
	/// <summary>
	/// Elemento del modelo multidimensional. X e Y son la posición en el lienzo de los
	/// constructos que se colocan (hecho, dimensión, etiqueta); los enlaces no la usan.
	/// </summary>
	public abstract class Constructo
	{
		public Guid Id { get; set; }
		public string Nombre { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
	}
}
