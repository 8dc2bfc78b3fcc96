using System;
using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// El modelo multidimensional. Cada vista crea su propio presentador, y todos ellos trabajan
	/// sobre el mismo modelo, Modelo.Actual.
	/// </summary>
	public class Modelo
	{
		private static Modelo _actual = new Modelo ();

		public static Modelo Actual
		{
			get { return _actual; }
			set { _actual = value; }
		}

		public List<Hecho> Hechos { get; private set; }
		public List<Dimension> Dimensiones { get; private set; }
		public List<Etiqueta> Etiquetas { get; private set; }
		/// <summary>
		/// Asociaciones y jerarquías, en el orden en que se crearon.
		/// </summary>
		public List<Asociacion> Asociaciones { get; private set; }

		public Modelo ()
		{
			Hechos = new List<Hecho> ();
			Dimensiones = new List<Dimension> ();
			Etiquetas = new List<Etiqueta> ();
			Asociaciones = new List<Asociacion> ();
		}

		/// <summary>
		/// Devuelve el constructo con ese Id, o null si no está en el modelo.
		/// </summary>
		public Constructo Buscar (Guid id)
		{
			foreach (Hecho hecho in Hechos)
				if (hecho.Id == id) return hecho;
			foreach (Dimension dimension in Dimensiones)
				if (dimension.Id == id) return dimension;
			foreach (Etiqueta etiqueta in Etiquetas)
				if (etiqueta.Id == id) return etiqueta;
			foreach (Asociacion asociacion in Asociaciones)
				if (asociacion.Id == id) return asociacion;
			return null;
		}

		/// <summary>
		/// Quita el constructo con ese Id. Los enlaces que terminan en él se borran aparte, uno a
		/// uno, como los borra la tecla Suprimir.
		/// </summary>
		public void Borrar (Guid id)
		{
			Hechos.RemoveAll (c => c.Id == id);
			Dimensiones.RemoveAll (c => c.Id == id);
			Etiquetas.RemoveAll (c => c.Id == id);
			Asociaciones.RemoveAll (a => a.Id == id);
		}
	}
}
