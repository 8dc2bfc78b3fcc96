namespace Presentador
{
	/// <summary>
	/// Medida de un hecho, con su aditividad.
	/// </summary>
	public class Medida
	{
		public string Nombre { get; set; }
		public Aditividad Tipo { get; set; }
	}
}
