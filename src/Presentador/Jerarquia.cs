using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// Asociación jerárquica: además de sus extremos guarda su clase (hijo-padre, distribución
	/// o exclusividad), la cardinalidad de cada extremo y sus criterios.
	/// </summary>
	public class Jerarquia : Asociacion
	{
		public AccionJerarquia Tipo { get; set; }
		public ValorMultiplicidad CardinalidadOrigen { get; set; }
		public List<ValorMultiplicidad> CardinalidadesDestinos { get; private set; }
		public List<string> Criterios { get; private set; }

		public Jerarquia ()
		{
			CardinalidadesDestinos = new List<ValorMultiplicidad> ();
			Criterios = new List<string> ();
		}
	}
}
