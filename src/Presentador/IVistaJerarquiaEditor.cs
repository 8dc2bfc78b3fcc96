namespace Presentador
{
	/// <summary>
	/// Diálogo que edita una jerarquía: criterio y cardinalidades.
	/// </summary>
	public interface IVistaJerarquiaEditor : IVistaEditor
	{
		void SetCardinalidadOrigen (ValorMultiplicidad valor);
		void SetCardinalidadDestino (int indice_destino, ValorMultiplicidad valor);
	}
}
