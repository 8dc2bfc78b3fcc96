namespace Presentador
{
	/// <summary>
	/// Cardinalidad de un extremo de jerarquía. Son cuatro valores; los demás nombres son otros
	/// nombres de esos cuatro.
	/// </summary>
	public enum ValorMultiplicidad
	{
		Uno,
		CeroAUno,
		UnoAMuchos,
		CeroAMuchos,
		SoloUno = Uno,
		Unit = Uno,
		_1 = Uno,
		UnoAUno = Uno,
		MinimoUno = CeroAUno,
		MuchosMinimoUno = UnoAMuchos,
		MuchosCero = CeroAMuchos,
		Muchos = CeroAMuchos,
		N = CeroAMuchos,
		MuchosAMuchos = CeroAMuchos,
	}
}
