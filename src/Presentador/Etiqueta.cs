namespace Presentador
{
	/// <summary>
	/// Anotación del modelo: su Nombre es el texto de la etiqueta.
	/// </summary>
	public class Etiqueta : Constructo
	{
	}
}
