// Stand-in for the absent Core library: applying float functions to a FloatVector.
using System;

namespace CenterSpace.NMath.Core
{
  public partial class FloatVector
  {
    public FloatVector Apply( NMathFunctions.FloatUnaryFunction f ) { return Clone().Transform( f ); }
    public FloatVector Apply( NMathFunctions.FloatIntFunction f, int x ) { return Clone().Transform( f, x ); }
    public FloatVector Apply( NMathFunctions.FloatBinaryFunction f, float x ) { return Clone().Transform( f, x ); }
    public FloatVector Apply( NMathFunctions.FloatBinaryFunction f, FloatVector v ) { return Clone().Transform( f, v ); }

    public FloatVector Transform( NMathFunctions.FloatUnaryFunction f )
    {
      for ( int i = 0; i < length_; ++i ) this[i] = f( this[i] );
      return this;
    }

    public FloatVector Transform( NMathFunctions.FloatIntFunction f, int x )
    {
      for ( int i = 0; i < length_; ++i ) this[i] = f( this[i], x );
      return this;
    }

    public FloatVector Transform( NMathFunctions.FloatBinaryFunction f, float x )
    {
      for ( int i = 0; i < length_; ++i ) this[i] = f( this[i], x );
      return this;
    }

    public FloatVector Transform( NMathFunctions.FloatBinaryFunction f, FloatVector v )
    {
      if ( v.Length != length_ ) throw new MismatchedSizeException( "Transform", length_, v.Length );
      for ( int i = 0; i < length_; ++i ) this[i] = f( this[i], v[i] );
      return this;
    }
  }
}
