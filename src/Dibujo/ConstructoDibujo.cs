using System;
using System.Collections.Generic;
using Presentador;

namespace InterfazEscritorio.Dibujo {
	/// <summary>
	/// Representa a un objeto grafico que se pinta en la vista.
	/// </summary>
	public abstract class ConstructoDibujo : ISeleccionable {
		//Miembros
		protected Guid _id;
		protected ConstructoGrafico _tipo;
		protected List<CairoDibujable> _elementos;
		protected bool _seleccionado;
		protected int _prioridad;

		//Propiedades
		public Guid Id {
			get {return _id;}
			set {_id = value;}
		}

		public ConstructoGrafico Tipo {
			get {return _tipo;}
			set {_tipo = value;}
		}

		/// <summary>
		/// Takes the smallest X over all elements, so the shape's left edge comes from its leftmost
		/// element. An empty _elementos list throws on index 0.
		/// </summary>
		public int X {
			get {
				int min = _elementos[0].X;
				foreach (var elemento in _elementos) {
					if (min > elemento.X)
						min = elemento.X;
				}
				return min;
			}
		}
		public int Y {
			get {
				int min = _elementos[0].Y;
				foreach (var elemento in _elementos) {
					if (min > elemento.Y)
						min = elemento.Y;
				}
				return min;
			}
		}

		public abstract int Alto {get;}
		public abstract int Ancho {get;}
		/// <summary>
		/// Desplaza el objeto hasta las coordenadas de destino pasadas por argumentos.
		/// </summary>
		public void DesplazarHacia(int destino_x, int destino_y) {
			//calcular dx,dy desde posiciones actuales a origen total.
			int dx = destino_x - this.X;
			int dy = destino_y - this.Y;
			
			this.DesplazarEnXY(dx, dy);
		}
		/// <summary>
		/// Desplaza cada uno de los elementos que forman al objeto. Debe ser implementado para cada tipo de objeto.
		/// </summary>
		public abstract void DesplazarEnXY(int dx, int dy);

		public void ActualizarDibujo() {
			foreach (var dib in _elementos) {
				dib.ActualizarBuffer();
			}
		}

		public virtual void Dibujar(Cairo.Context contexto) {
			foreach (var elemento in _elementos) {
				elemento.DibujarDesdeBuffer(contexto);
			}
			if (this.Seleccionado) {
				// Se pinta un rectangulo alrededor del objeto.
				contexto.Save();
				// The width gets 2 extra pixels but the height does not, so the outline is
				// slightly wider than the shape.
				contexto.Rectangle(this.X, this.Y, Ancho+2, this.Alto);
				contexto.Color = new Cairo.Color(0,1,0);
				contexto.Stroke();
				contexto.Restore();
			}
		}

		public bool Seleccionado {
			get {return _seleccionado;}
			set {_seleccionado = value;}
		}

		public int Prioridad {
			get {return _prioridad;}
			set {_prioridad = value;}
		}

		public bool MouseEnAreaActiva(int x_mouse, int y_mouse) {
			// A hit on any element counts, so the active area is the union of the element areas,
			// not their bounding box.
			foreach (var elemento in _elementos) {
				if (elemento.PuntoEnArea(x_mouse,y_mouse))
					return true;
			}
			return false;
		}

	}
	
	
}
