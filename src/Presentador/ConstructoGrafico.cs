namespace Presentador
{
	/// <summary>
	/// Tipo de cada constructo del modelo. Los nombres de más abajo son otros nombres del mismo
	/// valor, tal como los usan las vistas.
	/// </summary>
	public enum ConstructoGrafico
	{
		Ninguno,
		Hecho,
		Dimension,
		Asociacion,
		Etiqueta,
		Jerarquia,
		Null = Ninguno,
		AGREGACION = Asociacion,
		Anotacion = Etiqueta,
	}
}
