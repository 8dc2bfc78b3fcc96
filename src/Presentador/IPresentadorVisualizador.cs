namespace Presentador
{
	/// <summary>
	/// Lleva el modelo a XML y lo lee de vuelta.
	/// </summary>
	public interface IPresentadorVisualizador
	{
		string OnObtenerModeloEnXml ();
		void OnObtenerModeloDesdeXml (string xml);
	}
}
