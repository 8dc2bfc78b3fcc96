using System;
using Presentador;

namespace InterfazEscritorio.Dibujo
{
	/// <summary>
	/// Fact drawn as a single TablaUml at index 0, titled with the name and with one row per
	/// measure; every member casts that element and assumes it stays first.
	/// </summary>
	public class HechoDibujo : ConstructoDibujo
	{
		public HechoDibujo() : base ()
		{
			_id = Guid.NewGuid ();
			_tipo = ConstructoGrafico.Hecho;
			_elementos = new System.Collections.Generic.List<CairoDibujable> ();
			TablaUml tabla = new TablaUml ();
			_elementos.Add (tabla);
		}

		public HechoDibujo(Guid identificador) : this ()
		{
			_id = identificador;
		}

		public void SetNombre (string texto)
		{
			(_elementos [0] as TablaUml).SetTitulo (texto);
		}

		/// <summary>
		/// The row shows the measure with its additivity, for example "Importe (Aditivo)".
		/// </summary>
		public void AgregarMedida (string nombre, Aditividad tipo)
		{
			(_elementos [0] as TablaUml).AgregarAtributo (nombre + " (" + tipo + ")");
		}

		public void LimpiarMedidas ()
		{
			(_elementos [0] as TablaUml).LimpiarAtributos ();
		}

		public override void DesplazarEnXY (int dx, int dy)
		{
			(_elementos [0] as TablaUml).Mover (dx, dy);
		}

		public override int Alto
		{
			get { return (_elementos [0] as TablaUml).Alto; }
		}

		public override int Ancho
		{
			get { return (_elementos [0] as TablaUml).Ancho; }
		}
	}
}
