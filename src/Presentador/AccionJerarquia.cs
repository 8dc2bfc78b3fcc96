namespace Presentador
{
	/// <summary>
	/// Clase de jerarquía. Los tres primeros son los que informa cada dibujo de jerarquía (con
	/// sus otros nombres al final); los cuatro siguientes, los que elige la paleta.
	/// </summary>
	public enum AccionJerarquia
	{
		HechoDimension,
		ActualizarDistribuir,
		Exclusividad,
		JerarquiaHijoPadre,
		JerarquiaDistribucion,
		JerarquiaExclusividad,
		Exclusivo,
		HIJO_PADRE = HechoDimension,
		Distribucion = ActualizarDistribuir,
		EnlaceSimple = Exclusividad,
	}
}
