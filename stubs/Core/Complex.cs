// Stand-in for the absent Core library: the complex value types that 002 and 003 use.
// Real then imaginary, sequential, so arrays of them match LAPACK's complex layout.
using System;
using System.Runtime.InteropServices;

namespace CenterSpace.NMath.Core
{
  [Serializable]
  [StructLayout( LayoutKind.Sequential )]
  public struct DoubleComplex
  {
    public double Real;
    public double Imag;

    public DoubleComplex( double real ) { Real = real; Imag = 0.0; }
    public DoubleComplex( double real, double imag ) { Real = real; Imag = imag; }

    public static implicit operator DoubleComplex( double d ) { return new DoubleComplex( d ); }
    public static implicit operator DoubleComplex( FloatComplex c ) { return new DoubleComplex( c.Real, c.Imag ); }
    public static explicit operator FloatComplex( DoubleComplex c ) { return new FloatComplex( (float)c.Real, (float)c.Imag ); }

    public static DoubleComplex operator +( DoubleComplex a, DoubleComplex b ) { return new DoubleComplex( a.Real + b.Real, a.Imag + b.Imag ); }
    public static DoubleComplex operator -( DoubleComplex a, DoubleComplex b ) { return new DoubleComplex( a.Real - b.Real, a.Imag - b.Imag ); }
    public static DoubleComplex operator -( DoubleComplex a ) { return new DoubleComplex( -a.Real, -a.Imag ); }
    public static DoubleComplex operator *( DoubleComplex a, DoubleComplex b )
    {
      return new DoubleComplex( a.Real * b.Real - a.Imag * b.Imag, a.Real * b.Imag + a.Imag * b.Real );
    }
    public static DoubleComplex operator /( DoubleComplex a, DoubleComplex b )
    {
      double d = b.Real * b.Real + b.Imag * b.Imag;
      return new DoubleComplex( ( a.Real * b.Real + a.Imag * b.Imag ) / d, ( a.Imag * b.Real - a.Real * b.Imag ) / d );
    }
    public static DoubleComplex operator ++( DoubleComplex a ) { return new DoubleComplex( a.Real + 1, a.Imag ); }
    public static DoubleComplex operator --( DoubleComplex a ) { return new DoubleComplex( a.Real - 1, a.Imag ); }
    public static bool operator ==( DoubleComplex a, DoubleComplex b ) { return a.Real == b.Real && a.Imag == b.Imag; }
    public static bool operator !=( DoubleComplex a, DoubleComplex b ) { return !( a == b ); }

    public override bool Equals( object obj ) { return obj is DoubleComplex && this == (DoubleComplex)obj; }
    public override int GetHashCode() { return Real.GetHashCode() ^ ( 31 * Imag.GetHashCode() ); }
    public override string ToString() { return "(" + Real + "," + Imag + ")"; }
    public string ToString( string format ) { return "(" + Real.ToString( format ) + "," + Imag.ToString( format ) + ")"; }
  }

  [Serializable]
  [StructLayout( LayoutKind.Sequential )]
  public struct FloatComplex
  {
    public float Real;
    public float Imag;

    public FloatComplex( float real ) { Real = real; Imag = 0.0f; }
    public FloatComplex( float real, float imag ) { Real = real; Imag = imag; }

    public static implicit operator FloatComplex( float f ) { return new FloatComplex( f ); }

    public static FloatComplex operator +( FloatComplex a, FloatComplex b ) { return new FloatComplex( a.Real + b.Real, a.Imag + b.Imag ); }
    public static FloatComplex operator -( FloatComplex a, FloatComplex b ) { return new FloatComplex( a.Real - b.Real, a.Imag - b.Imag ); }
    public static FloatComplex operator -( FloatComplex a ) { return new FloatComplex( -a.Real, -a.Imag ); }
    public static FloatComplex operator *( FloatComplex a, FloatComplex b )
    {
      return new FloatComplex( a.Real * b.Real - a.Imag * b.Imag, a.Real * b.Imag + a.Imag * b.Real );
    }
    public static FloatComplex operator /( FloatComplex a, FloatComplex b )
    {
      float d = b.Real * b.Real + b.Imag * b.Imag;
      return new FloatComplex( ( a.Real * b.Real + a.Imag * b.Imag ) / d, ( a.Imag * b.Real - a.Real * b.Imag ) / d );
    }
    public static FloatComplex operator ++( FloatComplex a ) { return new FloatComplex( a.Real + 1, a.Imag ); }
    public static FloatComplex operator --( FloatComplex a ) { return new FloatComplex( a.Real - 1, a.Imag ); }
    public static bool operator ==( FloatComplex a, FloatComplex b ) { return a.Real == b.Real && a.Imag == b.Imag; }
    public static bool operator !=( FloatComplex a, FloatComplex b ) { return !( a == b ); }

    public override bool Equals( object obj ) { return obj is FloatComplex && this == (FloatComplex)obj; }
    public override int GetHashCode() { return Real.GetHashCode() ^ ( 31 * Imag.GetHashCode() ); }
    public override string ToString() { return "(" + Real + "," + Imag + ")"; }
    public string ToString( string format ) { return "(" + Real.ToString( format ) + "," + Imag.ToString( format ) + ")"; }
  }
}
