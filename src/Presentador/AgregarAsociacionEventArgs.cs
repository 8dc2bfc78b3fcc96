using System;
using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// Datos de una asociación nueva: su origen y sus destinos, cada uno con su costado, y el
	/// punto central de la línea.
	/// </summary>
	public class AgregarAsociacionEventArgs : EventArgs
	{
		public Guid Id { get; set; }
		public Guid OrigenId { get; set; }
		public Posicionamiento PosicionOrigen { get; set; }
		public List<Guid> DestinosIds { get; private set; }
		public List<Posicionamiento> PosicionesDestinos { get; private set; }
		public int PuntoCentroX { get; set; }
		public int PuntoCentroY { get; set; }

		public AgregarAsociacionEventArgs ()
		{
			DestinosIds = new List<Guid> ();
			PosicionesDestinos = new List<Posicionamiento> ();
		}
	}
}
