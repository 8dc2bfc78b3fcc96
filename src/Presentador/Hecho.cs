/*
 * A fact constructo holding its measures in an ordered list.
 */
using System.Collections.Generic;

namespace Presentador
{
	public class Hecho : Constructo
	{
		public List<Medida> Medidas { get; private set; }

		public Hecho ()
		{
			Medidas = new List<Medida> ();
		}
	}
}
