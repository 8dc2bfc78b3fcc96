namespace InterfazEscritorio
{
    /// <summary>
    /// Esta clase statica funciona como helper para los eventos de MouseMotion que se propagan por el DrawArea de la InterfazEscritorio
    /// Sirve para poder "arrastrar" los dibujos mediante el mouse
    /// </summary>
    public static class MouseMotionHelper
    {
        /// <summary>
        /// The point where the drawing was grabbed, and after that the cursor position used to work
        /// out the move.
        /// </summary>
        private static int _punto_agarre_x;
        private static int _punto_agarre_y;
        private static int _indice_dibujo;
        /// <summary>
        /// Shared static state, so only one drag can be tracked at a time.
        /// </summary>
        private static bool _fijado = false;
        private static int _origen_x;
        private static int _origen_y;
        #region Propiedades
        public static bool Fijado
        {
            get { return _fijado; }
            set { _fijado = value; }
        }

        public static int IndiceDibujo
        {
            get { return _indice_dibujo; }
            set { _indice_dibujo = value; }
        }
        public static int PuntoAgarreX
        {
            get { return _punto_agarre_x; }
            set { _punto_agarre_x = value; }
        }
        public static int PuntoAgarreY
        {
            get { return _punto_agarre_y; }
            set { _punto_agarre_y = value; }
        }
        /// <summary>
        /// Offset from the grab point to the origin; for example origin 100 and grab 130 gives -30.
        /// </summary>
        public static int VectorX
        {
            get { return _origen_x - _punto_agarre_x; }
        }
        public static int VectorY
        {
            get { return _origen_y - _punto_agarre_y; }
        }
        public static int OrigenX
        {
            get { return _origen_x; }
            set { _origen_x = value; }
        }
        public static int OrigenY
        {
            get { return _origen_y; }
            set { _origen_y = value; }
        }
        #endregion
        /// <summary>
        /// Funcion que usada para resetear los parametros luego de actualizar la posicion de un dibujo
        /// </summary>
        public static void Resetear()
        {
            MouseMotionHelper._fijado = false;
            // Index 0 is also a valid drawing index, so after a reset only Fijado == false shows
            // that no drag is active.
            MouseMotionHelper._indice_dibujo = 0;
            MouseMotionHelper._origen_x = 0;
            MouseMotionHelper._origen_y = 0;
            MouseMotionHelper._punto_agarre_x = 0;
            MouseMotionHelper._punto_agarre_y = 0;
        }
    }
}
