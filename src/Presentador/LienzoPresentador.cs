/*
 * Keeps Modelo.Actual in step with the canvas. Each drawing action creates or updates a model
 * entry under the Guid the canvas chose, so drawings and constructos share ids. Hierarchies are
 * stored in Asociaciones as Jerarquia objects. Their Tipo later decides which Recuperar method
 * redraws them when OnActualizarVistaDesdeModelo replays the model into the view.
 */
using System;
using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// Presentador del lienzo: pasa al modelo lo que se dibuja y devuelve al lienzo el modelo
	/// guardado.
	/// </summary>
	public class LienzoPresentador : IPresentadorLienzo
	{
		private IVistaLienzo _vista;

		public LienzoPresentador (IVistaLienzo vista)
		{
			_vista = vista;
		}

		/// <summary>
		/// El constructo nuevo toma el mismo nombre por defecto que su dibujo; un tipo desconocido
		/// se guarda como hecho, igual que lo dibuja el lienzo.
		/// </summary>
		public void OnAgregarConstructo (ConstructoGrafico con, AgregarConstructoEventArgs args)
		{
			Modelo modelo = Modelo.Actual;
			// Each kind goes into its own model list, which later fixes the order used by the XML
			// writer and by the redraw.
			switch (con) {
			case ConstructoGrafico.Dimension:
				modelo.Dimensiones.Add (new Dimension { Id = args.Id, Nombre = "Nueva Dimensión", X = args.XPos, Y = args.YPos });
				break;
			case ConstructoGrafico.Etiqueta:
				modelo.Etiquetas.Add (new Etiqueta { Id = args.Id, Nombre = "Nueva Etiqueta", X = args.XPos, Y = args.YPos });
				break;
			// Any other ConstructoGrafico value, not only Hecho, is stored as a Hecho.
			default:
				modelo.Hechos.Add (new Hecho { Id = args.Id, Nombre = "Nuevo Hecho", X = args.XPos, Y = args.YPos });
				break;
			}
		}

		public void DesplazarConstructoHacia (Guid id, int x, int y)
		{
			// An id not found in the model is ignored, so moving an unknown drawing changes
			// nothing.
			Constructo constructo = Modelo.Actual.Buscar (id);
			if (constructo != null) {
				constructo.X = x;
				constructo.Y = y;
			}
		}

		public void OnAsociarConstructos (Guid id, AgregarAsociacionEventArgs args)
		{
			Asociacion asociacion = new Asociacion { Id = id, Nombre = "Nueva Asociación", OrigenId = args.OrigenId, PosicionOrigen = args.PosicionOrigen };
			// AddRange copies the entries, so later changes to the args lists do not reach the
			// stored association.
			asociacion.DestinosIds.AddRange (args.DestinosIds);
			asociacion.PosicionesDestinos.AddRange (args.PosicionesDestinos);
			Modelo.Actual.Asociaciones.Add (asociacion);
		}

		public void OnAgregarDestinoAsociacion (Guid id_asociacion, Guid id_destino, Posicionamiento pos_destino)
		{
			Asociacion asociacion = Modelo.Actual.Buscar (id_asociacion) as Asociacion;
			if (asociacion != null) {
				// The two lists grow together to stay parallel: the new destination and its
				// position get the same index.
				asociacion.DestinosIds.Add (id_destino);
				asociacion.PosicionesDestinos.Add (pos_destino);
			}
		}

		public void OnJerarquizarHijoPadre (AgregarJerarquiaEventArgs args)
		{
			AgregarJerarquia (AccionJerarquia.HIJO_PADRE, args);
		}

		public void OnJerarquizarDistribucion (AgregarJerarquiaEventArgs args)
		{
			AgregarJerarquia (AccionJerarquia.Distribucion, args);
		}

		public void OnJerarquizarIniciarExclusividad (AgregarJerarquiaEventArgs args)
		{
			// This is stored as EnlaceSimple. The redraw sends that Tipo to the final branch,
			// which reads two destinations.
			AgregarJerarquia (AccionJerarquia.EnlaceSimple, args);
		}

		/// <summary>
		/// El nombre de una jerarquía es su criterio.
		/// </summary>
		private void AgregarJerarquia (AccionJerarquia tipo, AgregarJerarquiaEventArgs args)
		{
			// Criterios[0] must exist, since it is both the name and the criterion shown on
			// redraw; an empty list throws here.
			Jerarquia jerarquia = new Jerarquia { Id = args.Id, Tipo = tipo, Nombre = args.Criterios [0], OrigenId = args.OrigenId, PosicionOrigen = args.PosicionOrigen, CardinalidadOrigen = args.CardinalidadOrigen };
			jerarquia.DestinosIds.AddRange (args.DestinosIds);
			jerarquia.PosicionesDestinos.AddRange (args.PosicionesDestinos);
			jerarquia.CardinalidadesDestinos.AddRange (args.CardinalidadesDestinos);
			jerarquia.Criterios.AddRange (args.Criterios);
			// Hierarchies share the Asociaciones list with plain associations, which keeps every
			// link in creation order.
			Modelo.Actual.Asociaciones.Add (jerarquia);
		}

		public void BorrarConstructoPorId (Guid id)
		{
			Modelo.Actual.Borrar (id);
		}

		public Posicionamiento GetDireccionContraria (Posicionamiento direccion)
		{
			// For example, N gives S and E gives W. The default case means W, and any other value,
			// gives E.
			switch (direccion) {
			case Posicionamiento.N:
				return Posicionamiento.S;
			case Posicionamiento.S:
				return Posicionamiento.N;
			case Posicionamiento.E:
				return Posicionamiento.W;
			default:
				return Posicionamiento.E;
			}
		}

		/// <summary>
		/// Devuelve a la vista todo el modelo: primero los constructos y luego los enlaces en el
		/// orden en que se crearon, porque el lienzo busca entre sus dibujos los extremos de cada
		/// enlace.
		/// </summary>
		public void OnActualizarVistaDesdeModelo ()
		{
			Modelo modelo = Modelo.Actual;
			// Measures are flattened into parallel name and type lists, with each type written as
			// its enum name.
			foreach (Hecho hecho in modelo.Hechos) {
				List<string> nombres = new List<string> ();
				List<string> tipos = new List<string> ();
				foreach (Medida medida in hecho.Medidas) {
					nombres.Add (medida.Nombre);
					tipos.Add (medida.Tipo.ToString ());
				}
				_vista.RecuperarHecho (hecho.Id, hecho.X, hecho.Y, hecho.Nombre, nombres, tipos);
			}
			foreach (Dimension dimension in modelo.Dimensiones)
				_vista.RecuperarDimension (dimension.Id, dimension.X, dimension.Y, dimension.Nombre, new List<string> (dimension.Atributos));
			foreach (Etiqueta etiqueta in modelo.Etiquetas)
				_vista.RecuperarEtiqueta (etiqueta.Id, etiqueta.X, etiqueta.Y, etiqueta.Nombre);

			// Links are replayed only after every constructo, so each origin and destination Guid
			// already has a drawing.
			foreach (Asociacion enlace in modelo.Asociaciones) {
				Jerarquia j = enlace as Jerarquia;
				if (j == null)
					_vista.RecuperarAsociacionSimple (enlace.Id, enlace.OrigenId, enlace.PosicionOrigen, new List<Guid> (enlace.DestinosIds), new List<Posicionamiento> (enlace.PosicionesDestinos));
				else if (j.Tipo == AccionJerarquia.HIJO_PADRE)
					_vista.RecuperarJerarquiaHijoPadre (j.Id, j.OrigenId, j.PosicionOrigen, j.CardinalidadOrigen, j.DestinosIds [0], j.Criterios [0]);
				else if (j.Tipo == AccionJerarquia.Distribucion)
					_vista.RecuperarJerarquiaDistribucion (j.Id, j.OrigenId, j.PosicionOrigen, j.CardinalidadOrigen, j.DestinosIds [0], j.CardinalidadesDestinos [0], j.Criterios [0]);
				else
					_vista.RecuperarJerarquiaIniciaExclusividad (j.Id, j.OrigenId, j.PosicionOrigen, j.CardinalidadOrigen, j.DestinosIds [0], j.CardinalidadesDestinos [0], j.DestinosIds [1], j.CardinalidadesDestinos [1], j.Criterios [0]);
			}
		}
	}
}
