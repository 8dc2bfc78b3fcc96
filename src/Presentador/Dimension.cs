/*
 * A dimension constructo whose attributes are an ordered list of names.
 */
using System.Collections.Generic;

namespace Presentador
{
	public class Dimension : Constructo
	{
		public List<string> Atributos { get; private set; }

		public Dimension ()
		{
			Atributos = new List<string> ();
		}
	}
}
