using System;
using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// Enlace entre un constructo origen y uno o más destinos, cada extremo con el costado por
	/// el que se une.
	/// </summary>
	public class Asociacion : Constructo
	{
		public Guid OrigenId { get; set; }
		public Posicionamiento PosicionOrigen { get; set; }
		public List<Guid> DestinosIds { get; private set; }
		public List<Posicionamiento> PosicionesDestinos { get; private set; }

		public Asociacion ()
		{
			DestinosIds = new List<Guid> ();
			PosicionesDestinos = new List<Posicionamiento> ();
		}
	}
}
