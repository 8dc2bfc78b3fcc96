/*
 * Holds a width and a height, both starting at zero, with plain read-write properties that do not
 * check the values.
 */
namespace InterfazEscritorio
{
    public class Encuadre
    {
        protected double _ancho;
        protected double _alto;
        public Encuadre() {
            this._ancho = 0.0;
            this._alto = 0.0;
        }
        public double Ancho
        {
          get { return _ancho; }
          set { _ancho = value; }
        }

        public double Alto
        {
          get { return _alto; }
          set { _alto = value; }
        }

    }
}
