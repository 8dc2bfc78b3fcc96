using System;

namespace Presentador
{
	/// <summary>
	/// Datos de un constructo nuevo (hecho, dimensión o etiqueta): dónde se puso y su Id.
	/// </summary>
	public class AgregarConstructoEventArgs : EventArgs
	{
		private int _x;
		private int _y;
		private Guid _id;

		public AgregarConstructoEventArgs (int x, int y)
		{
			_x = x;
			_y = y;
		}

		public int XPos
		{
			get { return _x; }
		}

		public int YPos
		{
			get { return _y; }
		}

		public Guid Id
		{
			get { return _id; }
			set { _id = value; }
		}
	}
}
