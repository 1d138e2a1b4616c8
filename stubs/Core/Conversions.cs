// Stand-in for the absent Core library: the widening conversions between element types and the conjugate
// transposes of the complex matrices.
using System;

namespace CenterSpace.NMath.Core
{
  public partial class DoubleVector
  {
    public static implicit operator DoubleVector( FloatVector v )
    {
      DoubleVector r = new DoubleVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = v[i];
      return r;
    }
  }

  public partial class DoubleComplexVector
  {
    public static implicit operator DoubleComplexVector( DoubleVector v )
    {
      DoubleComplexVector r = new DoubleComplexVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = v[i];
      return r;
    }

    public static implicit operator DoubleComplexVector( FloatComplexVector v )
    {
      DoubleComplexVector r = new DoubleComplexVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = v[i];
      return r;
    }
  }

  public partial class FloatComplexVector
  {
    public static implicit operator FloatComplexVector( FloatVector v )
    {
      FloatComplexVector r = new FloatComplexVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = v[i];
      return r;
    }
  }

  public partial class DoubleComplexMatrix
  {
    public DoubleComplexMatrix ConjTranspose() { return NMathFunctions.Conj( Transpose() ); }
  }

  public partial class FloatComplexMatrix
  {
    public FloatComplexMatrix ConjTranspose() { return NMathFunctions.Conj( Transpose() ); }
  }
}
