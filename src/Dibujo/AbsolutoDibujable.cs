namespace InterfazEscritorio.Dibujo
{
	/// <summary>
	/// Shapes defined by absolute points, whose X, Y comes from their bounding box.
	/// </summary>
	public abstract class AbsolutoDibujable : CairoDibujable
	{
		protected abstract void EncontrarExtremos( out int menor_x, out int menor_y, out int mayor_x, out int mayor_y );		
		public abstract void DesplazarPuntos( int x, int y );
		
		public void ActualizarPosicion()
		{
			#region Implementación

				// calcular puntos mínimo y máximo del objeto.
				int menor_x;
				int menor_y;
				int mayor_x;
				int mayor_y;		
				EncontrarExtremos( out menor_x, out menor_y, out mayor_x, out mayor_y );	
				
				// actualizar posición del objeto (posición buffer)
				X = menor_x;
				Y = menor_y;

			#endregion
		}
	}
}
