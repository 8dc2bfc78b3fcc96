using System;
using System.Collections.Generic;
using System.Linq;

using Cairo;

using System.Web;

namespace InterfazEscritorio.Dibujo
{
	/// <summary>
	/// Esta es la clase que se encarga del cuadro de dos partes del ambiente UML. Esto
	/// le permite a uno crear y modificar las entidades en el cuadro colocando la entidad o
	/// seleccionándola
	/// </summary>
	public class TablaUml : RelativoDibujable
	{
		//Members vars
		protected string _titulo;
		/// <summary>
		/// Entries are stored HTML-encoded because they are rendered with Pango markup.
		/// </summary>
		protected List<string> _atributos;
		protected List<string> _metodos;

		/// <summary>
		/// Layout is: index 0 is the title, then one entry per attribute, then one per method, in
		/// that order.
		/// </summary>
		protected List<Encuadre> _encuadres;

		/// <summary>
		/// Constructor de los cuadros de dos partes
		/// </summary>
		public TablaUml() : base()
		{
			_x = 0;
			_y = 0;
			_ancho = 1;
			_alto = 1;
			_rotacion = 0;
			_atributos = new List<string>();
			_metodos = new List<string>();
			_titulo = "Tabla";
			_actualizacionPendiente = true;
		}

		//Metodo que añade un atributo
		public void AgregarAtributo(string texto)
		{
			_atributos.Add(HttpUtility.HtmlEncode(texto));
			_actualizacionPendiente = true;
		}

		//Metodo que añade un metodo
		public void AgregarMetodo(string texto)
		{
			_metodos.Add(HttpUtility.HtmlEncode(texto));
			_actualizacionPendiente = true;
		}

		//Metodo para ponerle titulo a los cuadros
		public void SetTitulo(string texto)
		{
			_titulo = HttpUtility.HtmlEncode(texto);
			_actualizacionPendiente = true;
		}

		//Busca el atributo a traves del texto
		public int BuscarAtributoPorTexto(string texto)
		{
			int aux = -1;
			// The search text is encoded the same way as the stored entries so that the comparison
			// is exact; the first match wins and -1 means no match.
			string encodedtexto = HttpUtility.HtmlEncode(texto);//para el codigo html
			foreach (string auxtexto in _atributos)
			{
				aux++;
				if (auxtexto.Equals(encodedtexto))
					return aux;
			}
			return -1;
		}

		//Metodo que simplemente sobreescribe un atributo
		//Returns true on success, false if not
		public bool EditarAtributoPorId(int indice, string texto)
		{
			string encodedtexto = HttpUtility.HtmlEncode(texto);
			// Indices outside the list are rejected with false rather than an exception.
			if ((indice < _atributos.Count) && (indice >= 0))
			{
				_atributos[indice] = encodedtexto;
				_actualizacionPendiente = true;
				return true;
			}
			else
				return false;
		}

		//Find a method by its text
		public int BuscarMetodoPorTexto(string texto)
		{
			int aux = -1;
			string encodedtexto = HttpUtility.HtmlEncode(texto);
			foreach (string auxtexto in _metodos)
			{
				aux++;
				if (auxtexto.Equals(encodedtexto))
					return aux;
			}
			return -1;
		}

		//Metodo que simplemente sobreescribe un metodo
		//Returns true on success, false if not
		public bool EditarMetodoPorId(int indice, string texto)
		{
			string encodedtexto = HttpUtility.HtmlEncode(texto);
			if ((indice < _metodos.Count) && (indice >= 0))
			{
				_metodos[indice] = encodedtexto;
				_actualizacionPendiente = true;
				return true;
			}
			else
				return false;
		}

		//Borra todos los atributos
		public void LimpiarAtributos()
		{
			_atributos.Clear();
			_actualizacionPendiente = true;
		}

		/// <summary>
		/// Calcular los encuadres del renglon
		/// </summary>
		protected override void CalcularEncuadres(Context contexto)
		{
			_encuadres = new List<Encuadre>();
			Encuadre encuadre_nuevo = new Encuadre();
			int width_texto, height_texto;

			Pango.Layout playout = Pango.CairoHelper.CreateLayout(contexto);
			// The title is measured in bold 12 and the rows in regular 10; Dibujar must use the
			// same fonts for the boxes to match the text.
			playout.FontDescription = Pango.FontDescription.FromString("Monospace Bold 12");
			playout.SetMarkup(_titulo);
			playout.GetPixelSize(out width_texto, out height_texto);
			//Copy the text's size			
			encuadre_nuevo.Ancho = width_texto;
			encuadre_nuevo.Alto = height_texto;
			_encuadres.Add(encuadre_nuevo);

			//Attribute measurements
			//Cambio del pad
			playout.FontDescription = Pango.FontDescription.FromString("Monospace 10");

			for (int i = 0; (i < _atributos.Count); i++)
			{
				encuadre_nuevo = new Encuadre();
				playout.SetMarkup(_atributos[i]);
				playout.GetPixelSize(out width_texto, out height_texto);
				encuadre_nuevo.Ancho = width_texto;
				encuadre_nuevo.Alto = height_texto;
				_encuadres.Add(encuadre_nuevo);
			}

			for (int i = 0; (i < _metodos.Count); i++)
			{
				encuadre_nuevo = new Encuadre();
				playout.SetMarkup(_metodos[i]);
				playout.GetPixelSize(out width_texto, out height_texto);
				encuadre_nuevo.Ancho = width_texto;
				encuadre_nuevo.Alto = height_texto;
				_encuadres.Add(encuadre_nuevo);
			}
		}

		/// <summary>
		/// Manejar las mediciones del cuadro UML basado en el texto y las medidas UML
		/// </summary>
		protected override void DeterminarTamaño(out int ancho, out int alto)
		{
			ancho = 0;
			alto = 0;

			//Encontrar la longitud más larga de todos los encuadres
			double temporagnitud_x = 0;

			// The table width is the widest of all lines, including the title.
			foreach (Encuadre most_recent_encuadre in _encuadres)
			{
				if (most_recent_encuadre.Ancho > temporagnitud_x)
					temporagnitud_x = most_recent_encuadre.Ancho;
			}
			//Los encuanres son básicamente los mismos en altura, al igual que en amplitud
			ancho = (int)temporagnitud_x;
			//Find the max height
			double temporagnitud_y = _encuadres[0].Alto;//La altura del título
			//Figure out the attribute Heights
			double temporagnitud_y_atributos = 0;
			if (_atributos.Count > 0)
			{
				// All attribute rows are assumed to have the height of the first one; with 3 rows
				// of 15 px this gives 45.
				temporagnitud_y_atributos = _encuadres[1].Alto * _atributos.Count;
			}
			else
			{
				//Creamos el vacio en nuestro cuadro de atributos
				temporagnitud_y_atributos = 10;
			}

			//Determine the methods height
			double temporagnitud_y_metodos = 0;
			if (_metodos.Count > 0)
			{
				// The first method's frame sits right after the title and all attributes, at index
				// _atributos.Count + 1.
				temporagnitud_y_metodos = _encuadres[_atributos.Count + 1].Alto * _metodos.Count;
			}
			else
			{
				temporagnitud_y_metodos = 10;
			}

			temporagnitud_y = temporagnitud_y + temporagnitud_y_atributos + temporagnitud_y_metodos;
			alto = (int)temporagnitud_y;
			alto = alto + 2;
			ancho = ancho + 2;
		}

		/// <summary>
		/// Comenzando a dibujar el cuadro UML
		/// </summary>
		public override void Dibujar(Context contexto)
		{
			contexto.Save();
			// Frames must be rebuilt before DeterminarTamaño, which indexes into _encuadres.
			CalcularEncuadres(contexto);
			int ancho, alto;
			DeterminarTamaño(out ancho, out alto);

			//Nos dibujamos a nostros mismos nuestro cuadro
			//Texto
			double altura_título = _encuadres[0].Alto;
			//Declaramos nuestro titulo
			contexto.Rectangle(X, Y, ancho, altura_título);
			contexto.Color = new Color(1, 1, 1, 1);
			contexto.FillPreserve();
			contexto.Color = new Color(0, 0, 0, 1);
			contexto.Stroke();
			contexto.MoveTo(X, Y);
			Pango.Layout playout = Pango.CairoHelper.CreateLayout(contexto);
			playout.SetMarkup(_titulo);
			playout.FontDescription = Pango.FontDescription.FromString("Monospace Bold 12");
			// The title is drawn at the top-left corner of the box, over the filled white title
			// rectangle.
			Pango.CairoHelper.LayoutPath(contexto, playout);
			contexto.Color = new Color(0, 0, 0, 1);
			contexto.FillPreserve();
			contexto.Color = new Color(0, 0, 0, 1);
			contexto.LineWidth = 0.1;
			contexto.Stroke();

			double altura_atributos = 0;
			//Agregamos los atributos dibujo
			if (_atributos.Count > 0)
			{
				altura_atributos = _encuadres[1].Alto * _atributos.Count;
				contexto.Rectangle(X, Y + altura_título, ancho, altura_atributos);
				contexto.Color = new Color(1, 1, 1, 1);
				contexto.FillPreserve();
				contexto.Color = new Color(0, 0, 0, 1);
				// The section borders use a width of 2, so the thin 0.1 width used for text must
				// be reset here on each pass.
				contexto.LineWidth = 2;
				contexto.Stroke();
				for (int i = 0; (i < _atributos.Count); i++)
				{
					// Each row is placed by multiplying by the first attribute's height, the same
					// figure used in DeterminarTamaño.
					contexto.MoveTo(X, Y + altura_título + (i * _encuadres[1].Alto));
					playout.SetMarkup(_atributos[i]);
					//Cambio del pad
					playout.FontDescription = Pango.FontDescription.FromString("Monospace 10");
					Pango.CairoHelper.LayoutPath(contexto, playout);
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.LineWidth = 0.1;
					contexto.Stroke();
				}
			}
			else
			{
				// This height must stay equal to the 10 used in DeterminarTamaño so the drawing
				// matches the measured size.
				altura_atributos = 10;
				contexto.Rectangle(X, Y + altura_título, ancho, altura_atributos);
				contexto.Color = new Color(1, 1, 1, 1);
				contexto.FillPreserve();
				contexto.Color = new Color(0, 0, 0, 1);
				contexto.LineWidth = 2;
				contexto.Stroke();
			}

			double altura_metodos = 0;

			//Metodos "Dibujo"
			if (_metodos.Count > 0)
			{
				altura_metodos = _encuadres[_atributos.Count + 1].Alto * _metodos.Count;
				// The methods section starts below the title plus the attributes section, whether
				// that section is empty or not.
				contexto.Rectangle(X, Y + altura_título + altura_atributos, ancho, altura_metodos);
				contexto.Color = new Color(1, 1, 1, 1);
				contexto.FillPreserve();
				contexto.Color = new Color(0, 0, 0, 1);
				contexto.LineWidth = 2;
				contexto.Stroke();
				for (int i = 0; (i < _metodos.Count); i++)
				{
					contexto.MoveTo(X, Y + altura_título + altura_atributos + (i * _encuadres[_atributos.Count + 1].Alto));
					playout.SetMarkup(_metodos[i]);
					//Change the pad
					playout.FontDescription = Pango.FontDescription.FromString("Monospace 10");
					Pango.CairoHelper.LayoutPath(contexto, playout);
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.LineWidth = 0.1;
					contexto.Stroke();
				}
			}
			else
			{
				altura_metodos = 10;
				contexto.Rectangle(X, Y + altura_título + altura_atributos, ancho, altura_metodos);
				contexto.Color = new Color(1, 1, 1, 1);
				contexto.FillPreserve();
				contexto.Color = new Color(0, 0, 0, 1);
				contexto.LineWidth = 2;
				contexto.Stroke();
			}
			contexto.Restore();
		}

		//Determines whether or not there is an intersection in the element
		public override bool PuntoEnArea(Cairo.Point punto)
		{
			return PuntoEnArea(punto.X, punto.Y);
		}

		public override bool PuntoEnArea(int x, int y)
		{
			if ((x >= X) && (x <= X + Ancho))
			{
				if ((y >= Y) && (y <= Y + Alto))
					return true;
				else
					return false;
			}
			else
				return false;
		}
	}
}
