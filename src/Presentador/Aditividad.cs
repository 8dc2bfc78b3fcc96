namespace Presentador
{
	/// <summary>
	/// Aditividad de una medida de un hecho.
	/// </summary>
	public enum Aditividad
	{
		NoDef,
		Aditivo,
		SemiAditivo,
		NoAditivo,
	}
}
