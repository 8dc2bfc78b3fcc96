namespace Presentador
{
	/// <summary>
	/// Diálogo que edita un hecho y sus medidas.
	/// </summary>
	public interface IVistaHechoEditor : IVistaEditor
	{
		void AgregarMedida (string nombre_medida, Aditividad tipo);
		void EliminarMedida (int indice);
		void LimpiarMedidas ();
	}
}
