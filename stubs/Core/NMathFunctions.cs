// Stand-in for the absent Core library: the function delegates and the products, dot products,
// conjugates and reductions that 003 calls.
using System;

namespace CenterSpace.NMath.Core
{
  public static class NMathFunctions
  {
    public delegate double DoubleUnaryFunction( double x );
    public delegate float FloatUnaryFunction( float x );
    public delegate double DoubleIntFunction( double x, int i );
    public delegate float FloatIntFunction( float x, int i );
    public delegate double DoubleBinaryFunction( double x, double y );
    public delegate float FloatBinaryFunction( float x, float y );
    public delegate double DoubleVectorDoubleFunction( DoubleVector v );
    public delegate float FloatVectorFloatFunction( FloatVector v );

    public static double Product( DoubleVector v )
    {
      double p = (double)1;
      for ( int i = 0; i < v.Length; ++i ) p *= v[i];
      return p;
    }

    public static double Dot( DoubleVector a, DoubleVector b )
    {
      if ( a.Length != b.Length ) throw new MismatchedSizeException( "Dot", a.Length, b.Length );
      double s = default( double );
      for ( int i = 0; i < a.Length; ++i ) s += a[i] * b[i];
      return s;
    }

    public static DoubleVector Product( DoubleMatrix A, DoubleVector x )
    {
      if ( A.Cols != x.Length ) throw new MismatchedSizeException( "Matrix-vector product", A.Rows, A.Cols, x.Length );
      DoubleVector r = new DoubleVector( A.Rows );
      for ( int i = 0; i < A.Rows; ++i ) r[i] = Dot( A.Row( i ), x );
      return r;
    }

    public static DoubleMatrix Product( DoubleMatrix A, DoubleMatrix B )
    {
      if ( A.Cols != B.Rows ) throw new MismatchedSizeException( "Matrix product", A.Rows, A.Cols, B.Rows, B.Cols );
      DoubleMatrix r = new DoubleMatrix( A.Rows, B.Cols );
      for ( int j = 0; j < B.Cols; ++j ) r.Col( j ).Set( Product( A, B.Col( j ) ) );
      return r;
    }

    public static float Product( FloatVector v )
    {
      float p = (float)1;
      for ( int i = 0; i < v.Length; ++i ) p *= v[i];
      return p;
    }

    public static float Dot( FloatVector a, FloatVector b )
    {
      if ( a.Length != b.Length ) throw new MismatchedSizeException( "Dot", a.Length, b.Length );
      float s = default( float );
      for ( int i = 0; i < a.Length; ++i ) s += a[i] * b[i];
      return s;
    }

    public static FloatVector Product( FloatMatrix A, FloatVector x )
    {
      if ( A.Cols != x.Length ) throw new MismatchedSizeException( "Matrix-vector product", A.Rows, A.Cols, x.Length );
      FloatVector r = new FloatVector( A.Rows );
      for ( int i = 0; i < A.Rows; ++i ) r[i] = Dot( A.Row( i ), x );
      return r;
    }

    public static FloatMatrix Product( FloatMatrix A, FloatMatrix B )
    {
      if ( A.Cols != B.Rows ) throw new MismatchedSizeException( "Matrix product", A.Rows, A.Cols, B.Rows, B.Cols );
      FloatMatrix r = new FloatMatrix( A.Rows, B.Cols );
      for ( int j = 0; j < B.Cols; ++j ) r.Col( j ).Set( Product( A, B.Col( j ) ) );
      return r;
    }

    public static DoubleComplex Product( DoubleComplexVector v )
    {
      DoubleComplex p = (DoubleComplex)1;
      for ( int i = 0; i < v.Length; ++i ) p *= v[i];
      return p;
    }

    public static DoubleComplex Dot( DoubleComplexVector a, DoubleComplexVector b )
    {
      if ( a.Length != b.Length ) throw new MismatchedSizeException( "Dot", a.Length, b.Length );
      DoubleComplex s = default( DoubleComplex );
      for ( int i = 0; i < a.Length; ++i ) s += a[i] * b[i];
      return s;
    }

    public static DoubleComplexVector Product( DoubleComplexMatrix A, DoubleComplexVector x )
    {
      if ( A.Cols != x.Length ) throw new MismatchedSizeException( "Matrix-vector product", A.Rows, A.Cols, x.Length );
      DoubleComplexVector r = new DoubleComplexVector( A.Rows );
      for ( int i = 0; i < A.Rows; ++i ) r[i] = Dot( A.Row( i ), x );
      return r;
    }

    public static DoubleComplexMatrix Product( DoubleComplexMatrix A, DoubleComplexMatrix B )
    {
      if ( A.Cols != B.Rows ) throw new MismatchedSizeException( "Matrix product", A.Rows, A.Cols, B.Rows, B.Cols );
      DoubleComplexMatrix r = new DoubleComplexMatrix( A.Rows, B.Cols );
      for ( int j = 0; j < B.Cols; ++j ) r.Col( j ).Set( Product( A, B.Col( j ) ) );
      return r;
    }

    public static FloatComplex Product( FloatComplexVector v )
    {
      FloatComplex p = (FloatComplex)1;
      for ( int i = 0; i < v.Length; ++i ) p *= v[i];
      return p;
    }

    public static FloatComplex Dot( FloatComplexVector a, FloatComplexVector b )
    {
      if ( a.Length != b.Length ) throw new MismatchedSizeException( "Dot", a.Length, b.Length );
      FloatComplex s = default( FloatComplex );
      for ( int i = 0; i < a.Length; ++i ) s += a[i] * b[i];
      return s;
    }

    public static FloatComplexVector Product( FloatComplexMatrix A, FloatComplexVector x )
    {
      if ( A.Cols != x.Length ) throw new MismatchedSizeException( "Matrix-vector product", A.Rows, A.Cols, x.Length );
      FloatComplexVector r = new FloatComplexVector( A.Rows );
      for ( int i = 0; i < A.Rows; ++i ) r[i] = Dot( A.Row( i ), x );
      return r;
    }

    public static FloatComplexMatrix Product( FloatComplexMatrix A, FloatComplexMatrix B )
    {
      if ( A.Cols != B.Rows ) throw new MismatchedSizeException( "Matrix product", A.Rows, A.Cols, B.Rows, B.Cols );
      FloatComplexMatrix r = new FloatComplexMatrix( A.Rows, B.Cols );
      for ( int j = 0; j < B.Cols; ++j ) r.Col( j ).Set( Product( A, B.Col( j ) ) );
      return r;
    }

    public static DoubleVector TransposeProduct( DoubleMatrix A, DoubleVector x ) { return Product( A.Transpose(), x ); }
    public static FloatVector TransposeProduct( FloatMatrix A, FloatVector x ) { return Product( A.Transpose(), x ); }
    public static DoubleComplexVector ConjTransposeProduct( DoubleComplexMatrix A, DoubleComplexVector x ) { return Product( A.ConjTranspose(), x ); }
    public static FloatComplexVector ConjTransposeProduct( FloatComplexMatrix A, FloatComplexVector x ) { return Product( A.ConjTranspose(), x ); }
    public static DoubleComplexMatrix ConjTransposeProduct( DoubleComplexMatrix A, DoubleComplexMatrix B ) { return Product( A.ConjTranspose(), B ); }
    public static FloatComplexMatrix ConjTransposeProduct( FloatComplexMatrix A, FloatComplexMatrix B ) { return Product( A.ConjTranspose(), B ); }

    public static DoubleComplex Conj( DoubleComplex c ) { return new DoubleComplex( c.Real, -c.Imag ); }
    public static FloatComplex Conj( FloatComplex c ) { return new FloatComplex( c.Real, -c.Imag ); }

    public static DoubleComplexVector Conj( DoubleComplexVector v )
    {
      DoubleComplexVector r = new DoubleComplexVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = Conj( v[i] );
      return r;
    }

    public static FloatComplexVector Conj( FloatComplexVector v )
    {
      FloatComplexVector r = new FloatComplexVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = Conj( v[i] );
      return r;
    }

    public static DoubleComplexMatrix Conj( DoubleComplexMatrix A )
    {
      DoubleComplexMatrix r = A.Clone();
      for ( int j = 0; j < r.Cols; ++j ) r.Col( j ).Set( Conj( r.Col( j ) ) );
      return r;
    }

    public static FloatComplexMatrix Conj( FloatComplexMatrix A )
    {
      FloatComplexMatrix r = A.Clone();
      for ( int j = 0; j < r.Cols; ++j ) r.Col( j ).Set( Conj( r.Col( j ) ) );
      return r;
    }

    public static DoubleVector Real( DoubleComplexVector v )
    {
      DoubleVector r = new DoubleVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = v[i].Real;
      return r;
    }

    public static FloatVector Real( FloatComplexVector v )
    {
      FloatVector r = new FloatVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = v[i].Real;
      return r;
    }

    public static double Abs( DoubleComplex c ) { return Modulus( c.Real, c.Imag ); }
    public static float Abs( FloatComplex c ) { return (float)Modulus( c.Real, c.Imag ); }

    /// <summary>The modulus, scaled so that it neither overflows nor underflows needlessly.</summary>
    private static double Modulus( double re, double im )
    {
      double a = Math.Abs( re ), b = Math.Abs( im );
      if ( double.IsInfinity( a ) || double.IsInfinity( b ) ) return double.PositiveInfinity;
      if ( double.IsNaN( a ) || double.IsNaN( b ) ) return double.NaN;
      if ( a < b ) { double t = a; a = b; b = t; }
      if ( a == 0.0 ) return 0.0;
      double r = b / a;
      return a * Math.Sqrt( 1.0 + r * r );
    }
  }
}
