/*
 * Comparison helpers shared by the tests: every Close overload ends in the scalar check, which
 * allows a difference of tol times the larger of 1 and the expected magnitude, and the vector and
 * matrix overloads first assert equal sizes. Roundtrip returns an object that was saved and
 * reloaded with the binary formatter.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CenterSpace.NMath.Core;
using Xunit;

namespace Tests
{
  /// <summary>Comparisons to rounding and the binary-formatter round trip the job tests share.</summary>
  public static class Check
  {
    public static void Close( double expected, double actual, double tol = 1e-10 )
    {
      // With tol 1e-4, expected 1000 allows a difference of 0.1 and expected 0.5 allows 1e-4; tol
      // 0 requires equality.
      Assert.True( Math.Abs( expected - actual ) <= tol * Math.Max( 1.0, Math.Abs( expected ) ), "expected " + expected + ", got " + actual );
    }

    public static void Close( DoubleComplex expected, DoubleComplex actual, double tol = 1e-10 )
    {
      // Real and imaginary parts are compared separately, each scaled by its own expected part.
      Close( expected.Real, actual.Real, tol );
      Close( expected.Imag, actual.Imag, tol );
    }

    public static void Close( DoubleVector expected, DoubleVector actual, double tol = 1e-10 )
    {
      Assert.Equal( expected.Length, actual.Length );
      for ( int i = 0; i < expected.Length; ++i ) Close( expected[i], actual[i], tol );
    }

    public static void Close( DoubleComplexVector expected, DoubleComplexVector actual, double tol = 1e-10 )
    {
      Assert.Equal( expected.Length, actual.Length );
      for ( int i = 0; i < expected.Length; ++i ) Close( expected[i], actual[i], tol );
    }

    public static void Close( DoubleMatrix expected, DoubleMatrix actual, double tol = 1e-10 )
    {
      Assert.Equal( expected.Rows, actual.Rows );
      Assert.Equal( expected.Cols, actual.Cols );
      // Matrices are compared column by column through the vector overload.
      for ( int j = 0; j < expected.Cols; ++j ) Close( expected.Col( j ), actual.Col( j ), tol );
    }

    public static void Close( DoubleComplexMatrix expected, DoubleComplexMatrix actual, double tol = 1e-10 )
    {
      Assert.Equal( expected.Rows, actual.Rows );
      Assert.Equal( expected.Cols, actual.Cols );
      for ( int j = 0; j < expected.Cols; ++j ) Close( expected.Col( j ), actual.Col( j ), tol );
    }

    /// <summary>Saves an object with the binary formatter and reads it back.</summary>
    public static T Roundtrip<T>( T obj )
    {
      BinaryFormatter formatter = new BinaryFormatter();
      using ( MemoryStream stream = new MemoryStream() )
      {
        formatter.Serialize( stream, obj );
        // Serialize leaves the stream at its end, so it is rewound for Deserialize to read from
        // the start.
        stream.Position = 0;
        return (T)formatter.Deserialize( stream );
      }
    }
  }
}
