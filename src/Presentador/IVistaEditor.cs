namespace Presentador
{
	/// <summary>
	/// Diálogo que edita un constructo.
	/// </summary>
	public interface IVistaEditor
	{
		void SetNombre (string texto);
	}
}
