/*
 * Carries a new hierarchy from the canvas to LienzoPresentador, which copies each list into a
 * Jerarquia. The destination lists are parallel: entry i of DestinosIds, PosicionesDestinos and
 * CardinalidadesDestinos describes the same destination. Criterios[0] becomes the hierarchy's
 * name, so the list must hold at least one criterion.
 */
using System;
using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// Datos de una jerarquía nueva: origen y destinos con sus costados y cardinalidades, y sus
	/// criterios.
	/// </summary>
	public class AgregarJerarquiaEventArgs : EventArgs
	{
		public Guid Id { get; set; }
		public Guid OrigenId { get; set; }
		public Posicionamiento PosicionOrigen { get; set; }
		/// <summary>
		/// Can change only through SetCardinalidadOrigen. The lists below have private setters too,
		/// but their contents can still be changed directly.
		/// </summary>
		public ValorMultiplicidad CardinalidadOrigen { get; private set; }
		public List<Guid> DestinosIds { get; private set; }
		public List<Posicionamiento> PosicionesDestinos { get; private set; }
		public List<ValorMultiplicidad> CardinalidadesDestinos { get; private set; }
		public List<string> Criterios { get; private set; }

		public AgregarJerarquiaEventArgs ()
		{
			DestinosIds = new List<Guid> ();
			PosicionesDestinos = new List<Posicionamiento> ();
			CardinalidadesDestinos = new List<ValorMultiplicidad> ();
			Criterios = new List<string> ();
		}

		public void SetCardinalidadOrigen (ValorMultiplicidad valor)
		{
			CardinalidadOrigen = valor;
		}

		public void AgregarCardinalidadDestino (ValorMultiplicidad valor)
		{
			CardinalidadesDestinos.Add (valor);
		}
	}
}
