/*
 * Turns Modelo.Actual into indented XML without a declaration and rebuilds a model from that XML.
 * Writer and reader mirror each other: the sections come in the order Hechos, Dimensiones,
 * Etiquetas, Asociaciones. Enum values are written with ToString and read back by name with
 * Enum.Parse. Reading fills a new Modelo and replaces Modelo.Actual only as the last step.
 */
using System;
using System.IO;
using System.Xml;

namespace Presentador
{
	/// <summary>
	/// Escribe el modelo como XML, con raíz &lt;Modelo&gt;, y lo lee de vuelta. Cada constructo es
	/// un elemento Hecho, Dimension, Etiqueta, Asociacion o AsociacionJerarquia cuyos primeros
	/// hijos son Id y Nombre, que es lo que lee el árbol.
	/// </summary>
	public class VisualizadorPresentador : IPresentadorVisualizador
	{
		private IVistaVisualizador _vista;

		public VisualizadorPresentador (IVistaVisualizador vista)
		{
			_vista = vista;
		}

		public string OnObtenerModeloEnXml ()
		{
			Modelo modelo = Modelo.Actual;
			StringWriter texto = new StringWriter ();
			XmlWriterSettings opciones = new XmlWriterSettings ();
			opciones.Indent = true;
			opciones.OmitXmlDeclaration = true;
			// Disposing the writer at the end of the using block flushes it into the StringWriter,
			// so ToString afterwards sees the complete text.
			using (XmlWriter xml = XmlWriter.Create (texto, opciones)) {
				xml.WriteStartElement ("Modelo");

				xml.WriteStartElement ("Hechos");
				foreach (Hecho hecho in modelo.Hechos) {
					// EscribirInicio leaves the Hecho element open for the measures; the second
					// WriteEndElement below closes it.
					EscribirInicio (xml, "Hecho", hecho);
					xml.WriteStartElement ("Medidas");
					foreach (Medida medida in hecho.Medidas) {
						xml.WriteStartElement ("Medida");
						xml.WriteElementString ("Nombre", medida.Nombre);
						xml.WriteElementString ("Aditividad", medida.Tipo.ToString ());
						xml.WriteEndElement ();
					}
					// The first of these closes Medidas and the second closes Hecho.
					xml.WriteEndElement ();
					xml.WriteEndElement ();
				}
				xml.WriteEndElement ();

				xml.WriteStartElement ("Dimensiones");
				foreach (Dimension dimension in modelo.Dimensiones) {
					EscribirInicio (xml, "Dimension", dimension);
					xml.WriteStartElement ("Atributos");
					foreach (string atributo in dimension.Atributos)
						xml.WriteElementString ("Atributo", atributo);
					xml.WriteEndElement ();
					xml.WriteEndElement ();
				}
				xml.WriteEndElement ();

				xml.WriteStartElement ("Etiquetas");
				foreach (Etiqueta etiqueta in modelo.Etiquetas) {
					EscribirInicio (xml, "Etiqueta", etiqueta);
					// Labels have no children beyond Id, Nombre, X and Y, so the element is closed
					// at once.
					xml.WriteEndElement ();
				}
				xml.WriteEndElement ();

				xml.WriteStartElement ("Asociaciones");
				foreach (Asociacion enlace in modelo.Asociaciones)
					EscribirEnlace (xml, enlace);
				xml.WriteEndElement ();

				xml.WriteEndElement ();
			}
			return texto.ToString ();
		}

		/// <summary>
		/// Abre el elemento del constructo con su Id, su Nombre y su posición.
		/// </summary>
		private void EscribirInicio (XmlWriter xml, string elemento, Constructo constructo)
		{
			xml.WriteStartElement (elemento);
			xml.WriteElementString ("Id", constructo.Id.ToString ());
			xml.WriteElementString ("Nombre", constructo.Nombre);
			xml.WriteElementString ("X", constructo.X.ToString ());
			xml.WriteElementString ("Y", constructo.Y.ToString ());
		}

		private void EscribirEnlace (XmlWriter xml, Asociacion enlace)
		{
			Jerarquia jerarquia = enlace as Jerarquia;
			// The element name is what LeerEnlace checks to decide whether to rebuild a Jerarquia.
			xml.WriteStartElement (jerarquia == null ? "Asociacion" : "AsociacionJerarquia");
			xml.WriteElementString ("Id", enlace.Id.ToString ());
			xml.WriteElementString ("Nombre", enlace.Nombre);
			if (jerarquia != null)
				xml.WriteElementString ("Tipo", jerarquia.Tipo.ToString ());

			xml.WriteStartElement ("Origen");
			xml.WriteElementString ("Id", enlace.OrigenId.ToString ());
			xml.WriteElementString ("Posicion", enlace.PosicionOrigen.ToString ());
			if (jerarquia != null)
				xml.WriteElementString ("Cardinalidad", jerarquia.CardinalidadOrigen.ToString ());
			xml.WriteEndElement ();

			xml.WriteStartElement ("Destinos");
			// Loops over DestinosIds and indexes the position list, and for hierarchies the
			// cardinality list, by the same i. Those lists must be at least as long as
			// DestinosIds.
			for (int i = 0; i < enlace.DestinosIds.Count; i++) {
				xml.WriteStartElement ("Destino");
				xml.WriteElementString ("Id", enlace.DestinosIds [i].ToString ());
				xml.WriteElementString ("Posicion", enlace.PosicionesDestinos [i].ToString ());
				if (jerarquia != null)
					xml.WriteElementString ("Cardinalidad", jerarquia.CardinalidadesDestinos [i].ToString ());
				xml.WriteEndElement ();
			}
			xml.WriteEndElement ();

			if (jerarquia != null) {
				xml.WriteStartElement ("Criterios");
				foreach (string criterio in jerarquia.Criterios)
					xml.WriteElementString ("Criterio", criterio);
				xml.WriteEndElement ();
			}
			xml.WriteEndElement ();
		}

		/// <summary>
		/// Lee el XML que escribe OnObtenerModeloEnXml y pone lo leído en lugar del modelo actual.
		/// </summary>
		public void OnObtenerModeloDesdeXml (string xml)
		{
			XmlDocument documento = new XmlDocument ();
			// With no resolver, external references in the document are not fetched while loading.
			documento.XmlResolver = null;
			documento.LoadXml (xml);
			Modelo modelo = new Modelo ();

			// Absolute paths: elements outside these sections are skipped.
			foreach (XmlElement nodo in documento.SelectNodes ("/Modelo/Hechos/Hecho")) {
				Hecho hecho = new Hecho ();
				LeerInicio (nodo, hecho);
				foreach (XmlElement medida in nodo.SelectNodes ("Medidas/Medida"))
					hecho.Medidas.Add (new Medida { Nombre = Texto (medida, "Nombre"), Tipo = Valor<Aditividad> (medida, "Aditividad") });
				modelo.Hechos.Add (hecho);
			}
			foreach (XmlElement nodo in documento.SelectNodes ("/Modelo/Dimensiones/Dimension")) {
				Dimension dimension = new Dimension ();
				LeerInicio (nodo, dimension);
				foreach (XmlElement atributo in nodo.SelectNodes ("Atributos/Atributo"))
					dimension.Atributos.Add (atributo.InnerText);
				modelo.Dimensiones.Add (dimension);
			}
			foreach (XmlElement nodo in documento.SelectNodes ("/Modelo/Etiquetas/Etiqueta")) {
				Etiqueta etiqueta = new Etiqueta ();
				LeerInicio (nodo, etiqueta);
				modelo.Etiquetas.Add (etiqueta);
			}
			// The wildcard takes every child of Asociaciones; any element not named
			// AsociacionJerarquia becomes a plain Asociacion.
			foreach (XmlElement nodo in documento.SelectNodes ("/Modelo/Asociaciones/*"))
				modelo.Asociaciones.Add (LeerEnlace (nodo));

			// If an exception is thrown before this point, Modelo.Actual stays as it was.
			Modelo.Actual = modelo;
		}

		private void LeerInicio (XmlElement nodo, Constructo constructo)
		{
			// new Guid throws FormatException, and int.Parse throws on non-numeric text.
			constructo.Id = new Guid (Texto (nodo, "Id"));
			constructo.Nombre = Texto (nodo, "Nombre");
			constructo.X = int.Parse (Texto (nodo, "X"));
			constructo.Y = int.Parse (Texto (nodo, "Y"));
		}

		private Asociacion LeerEnlace (XmlElement nodo)
		{
			Jerarquia jerarquia = null;
			Asociacion enlace;
			if (nodo.Name == "AsociacionJerarquia") {
				jerarquia = new Jerarquia ();
				// Tipo and cardinalities are read by enum name, matching the ToString output that
				// EscribirEnlace writes.
				jerarquia.Tipo = Valor<AccionJerarquia> (nodo, "Tipo");
				jerarquia.CardinalidadOrigen = Valor<ValorMultiplicidad> (nodo, "Origen/Cardinalidad");
				foreach (XmlElement criterio in nodo.SelectNodes ("Criterios/Criterio"))
					jerarquia.Criterios.Add (criterio.InnerText);
				enlace = jerarquia;
			} else
				enlace = new Asociacion ();

			enlace.Id = new Guid (Texto (nodo, "Id"));
			enlace.Nombre = Texto (nodo, "Nombre");
			enlace.OrigenId = new Guid (Texto (nodo, "Origen/Id"));
			enlace.PosicionOrigen = Valor<Posicionamiento> (nodo, "Origen/Posicion");
			// Each Destino adds one entry to each parallel list, keeping the lists aligned by
			// index.
			foreach (XmlElement destino in nodo.SelectNodes ("Destinos/Destino")) {
				enlace.DestinosIds.Add (new Guid (Texto (destino, "Id")));
				enlace.PosicionesDestinos.Add (Valor<Posicionamiento> (destino, "Posicion"));
				if (jerarquia != null)
					jerarquia.CardinalidadesDestinos.Add (Valor<ValorMultiplicidad> (destino, "Cardinalidad"));
			}
			return enlace;
		}

		private static string Texto (XmlElement nodo, string ruta)
		{
			// A missing element makes SelectSingleNode return null, so reading InnerText throws.
			return nodo.SelectSingleNode (ruta).InnerText;
		}

		private static T Valor<T> (XmlElement nodo, string ruta)
		{
			// Parses by enum name, case-sensitively; an unknown name throws ArgumentException.
			return (T)Enum.Parse (typeof(T), Texto (nodo, ruta));
		}
	}
}
