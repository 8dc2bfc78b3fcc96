namespace Stetic
{
	/// <summary>
	/// Hace que un Gtk.Bin propio pida y reciba el tamaño de su único hijo; sin esto el Bin
	/// no tiene tamaño y su hijo no se ve.
	/// </summary>
	internal class BinContainer
	{
		private Gtk.Bin bin;

		private BinContainer (Gtk.Bin bin)
		{
			this.bin = bin;
			bin.SizeRequested += new Gtk.SizeRequestedHandler (OnSizeRequested);
			bin.SizeAllocated += new Gtk.SizeAllocatedHandler (OnSizeAllocated);
		}

		internal static BinContainer Attach (Gtk.Bin bin)
		{
			return new BinContainer (bin);
		}

		private void OnSizeRequested (object sender, Gtk.SizeRequestedArgs args)
		{
			if (bin.Child != null)
				args.Requisition = bin.Child.SizeRequest ();
		}

		private void OnSizeAllocated (object sender, Gtk.SizeAllocatedArgs args)
		{
			if (bin.Child != null)
				bin.Child.Allocation = args.Allocation;
		}
	}
}
