// Stand-in for the absent Core library: applying double functions to a DoubleVector.
using System;

namespace CenterSpace.NMath.Core
{
  public partial class DoubleVector
  {
    public DoubleVector Apply( NMathFunctions.DoubleUnaryFunction f ) { return Clone().Transform( f ); }
    public DoubleVector Apply( NMathFunctions.DoubleIntFunction f, int x ) { return Clone().Transform( f, x ); }
    public DoubleVector Apply( NMathFunctions.DoubleBinaryFunction f, double x ) { return Clone().Transform( f, x ); }
    public DoubleVector Apply( NMathFunctions.DoubleBinaryFunction f, DoubleVector v ) { return Clone().Transform( f, v ); }

    public DoubleVector Transform( NMathFunctions.DoubleUnaryFunction f )
    {
      for ( int i = 0; i < length_; ++i ) this[i] = f( this[i] );
      return this;
    }

    public DoubleVector Transform( NMathFunctions.DoubleIntFunction f, int x )
    {
      for ( int i = 0; i < length_; ++i ) this[i] = f( this[i], x );
      return this;
    }

    public DoubleVector Transform( NMathFunctions.DoubleBinaryFunction f, double x )
    {
      for ( int i = 0; i < length_; ++i ) this[i] = f( this[i], x );
      return this;
    }

    public DoubleVector Transform( NMathFunctions.DoubleBinaryFunction f, DoubleVector v )
    {
      if ( v.Length != length_ ) throw new MismatchedSizeException( "Transform", length_, v.Length );
      for ( int i = 0; i < length_; ++i ) this[i] = f( this[i], v[i] );
      return this;
    }
  }
}
