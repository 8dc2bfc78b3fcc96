using System;
using System.Collections.Generic;
using Presentador;

namespace InterfazEscritorio.Dibujo
{
	/// <summary>
	/// Base of the three hierarchy drawings. Direccion is the side of the origin the link leaves
	/// from; OrganizarDibujo lays the parts out for it.
	/// </summary>
	public abstract class JerarquiaDibujo : ConstructoDibujo
	{
		/// <summary>
		/// False until the first layout; the subclasses rotate their ends and add line points
		/// only while it is false.
		/// </summary>
		protected bool _configurado;

		public Posicionamiento Direccion;

		public JerarquiaDibujo()
		{
			_id = Guid.NewGuid ();
			_tipo = ConstructoGrafico.Jerarquia;
			_elementos = new List<CairoDibujable> ();
		}

		public abstract AccionJerarquia Accion { get; }

		protected abstract void ConfigurarDibujoHaciaArriba();
		protected abstract void ConfigurarDibujoHaciaAbajo();
		protected abstract void ConfigurarDibujoHaciaDerecha();
		protected abstract void ConfigurarDibujoHaciaIzquierda();

		/// <summary>
		/// Places every part from where the origin and destinations are now, then redraws each
		/// part's buffer.
		/// </summary>
		public void OrganizarDibujo()
		{
			switch (Direccion) {
			case Posicionamiento.N:
				ConfigurarDibujoHaciaArriba ();
				break;
			case Posicionamiento.S:
				ConfigurarDibujoHaciaAbajo ();
				break;
			case Posicionamiento.E:
				ConfigurarDibujoHaciaDerecha ();
				break;
			case Posicionamiento.W:
				ConfigurarDibujoHaciaIzquierda ();
				break;
			}
			ActualizarDibujo ();
			_configurado = true;
		}

		/// <summary>
		/// Height of the box that holds every part.
		/// </summary>
		public override int Alto
		{
			get {
				int max = 0;
				foreach (CairoDibujable elemento in _elementos)
					max = Math.Max (max, elemento.Y + elemento.Alto);
				return max - Y;
			}
		}

		public override int Ancho
		{
			get {
				int max = 0;
				foreach (CairoDibujable elemento in _elementos)
					max = Math.Max (max, elemento.X + elemento.Ancho);
				return max - X;
			}
		}
	}
}
