namespace Presentador
{
	/// <summary>
	/// Costado de un constructo por el que sale o llega un enlace. N, S, E y W son otros nombres
	/// de Superior, Inferior, Derecha e Izquierda.
	/// </summary>
	public enum Posicionamiento
	{
		Superior,
		Inferior,
		Derecha,
		Izquierda,
		N = Superior,
		S = Inferior,
		E = Derecha,
		W = Izquierda,
	}
}
