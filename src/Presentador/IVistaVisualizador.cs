namespace Presentador
{
	/// <summary>
	/// Vista que muestra el modelo a partir de su XML.
	/// </summary>
	public interface IVistaVisualizador
	{
		void ObtenerModeloEnXml ();
	}
}
