using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;

namespace Tests
{
  /// <summary>
  /// The QR decompositions, their servers and the QR least-squares classes in the four precisions.
  /// Each precision's classes are driven through the same steps; every result is brought to
  /// DoubleComplex and compared with Q, R and P formed explicitly, or with the identity it must meet.
  /// </summary>
  [Collection( Installed.Name )]
  public class QRTests
  {
    /// <summary>How one precision makes its matrices, vectors and objects.</summary>
    private sealed class Kind
    {
      public bool Complex;
      public double Tol;
      public Func<DoubleComplex, object> Elem;
      public Func<double, object> Real;
      public Type MatType, VecType;
      public Func<object, dynamic> Decomp;
      public Func<dynamic> Server;
      public Func<object, dynamic> LeastSq;
      public Func<object, double, dynamic> LeastSqTol;
    }

    private static readonly Kind[] Kinds =
    {
      new Kind { Complex = false, Tol = 1e-10, Elem = z => z.Real, Real = t => t, MatType = typeof( DoubleMatrix ), VecType = typeof( DoubleVector ),
        Decomp = a => new DoubleQRDecomp( (DoubleMatrix)a ), Server = () => new DoubleQRDecompServer(),
        LeastSq = a => new DoubleQRLeastSq( (DoubleMatrix)a ), LeastSqTol = ( a, t ) => new DoubleQRLeastSq( (DoubleMatrix)a, t ) },
      new Kind { Complex = false, Tol = 1e-4, Elem = z => (float)z.Real, Real = t => (float)t, MatType = typeof( FloatMatrix ), VecType = typeof( FloatVector ),
        Decomp = a => new FloatQRDecomp( (FloatMatrix)a ), Server = () => new FloatQRDecompServer(),
        LeastSq = a => new FloatQRLeastSq( (FloatMatrix)a ), LeastSqTol = ( a, t ) => new FloatQRLeastSq( (FloatMatrix)a, (float)t ) },
      new Kind { Complex = true, Tol = 1e-10, Elem = z => z, Real = t => t, MatType = typeof( DoubleComplexMatrix ), VecType = typeof( DoubleComplexVector ),
        Decomp = a => new DoubleComplexQRDecomp( (DoubleComplexMatrix)a ), Server = () => new DoubleComplexQRDecompServer(),
        LeastSq = a => new DoubleComplexQRLeastSq( (DoubleComplexMatrix)a ), LeastSqTol = ( a, t ) => new DoubleComplexQRLeastSq( (DoubleComplexMatrix)a, t ) },
      new Kind { Complex = true, Tol = 1e-4, Elem = z => (FloatComplex)z, Real = t => (float)t, MatType = typeof( FloatComplexMatrix ), VecType = typeof( FloatComplexVector ),
        Decomp = a => new FloatComplexQRDecomp( (FloatComplexMatrix)a ), Server = () => new FloatComplexQRDecompServer(),
        LeastSq = a => new FloatComplexQRLeastSq( (FloatComplexMatrix)a ), LeastSqTol = ( a, t ) => new FloatComplexQRLeastSq( (FloatComplexMatrix)a, (float)t ) },
    };

    // A full-rank sample whose columns grow to the right, so pivoting reorders them.
    private static DoubleComplexMatrix Sample( int rows, int cols, bool complex, int seed = 0 )
    {
      DoubleComplexMatrix a = new DoubleComplexMatrix( rows, cols );
      for ( int i = 0; i < rows; ++i )
        for ( int j = 0; j < cols; ++j )
          a[i, j] = new DoubleComplex( ( 3 * i + 5 * j + seed ) % 7 - 3 + ( i == j ? 4 : 0 ) + 2 * j, complex ? ( 2 * i + j + seed ) % 5 - 2 : 0 );
      return a;
    }

    private static DoubleComplexVector Vec( int n, bool complex, int seed = 1 )
    {
      DoubleComplexVector v = new DoubleComplexVector( n );
      for ( int i = 0; i < n; ++i ) v[i] = new DoubleComplex( ( 2 * i + seed ) % 5 - 1.5, complex ? ( i + seed ) % 3 - 1 : 0 );
      return v;
    }

    private static DoubleComplexMatrix Mat( int rows, int cols, bool complex )
    {
      DoubleComplexMatrix m = new DoubleComplexMatrix( rows, cols );
      for ( int j = 0; j < cols; ++j ) m[Slice.All, new Slice( j, 1 )] = new DoubleComplexMatrix( Vec( rows, complex, j + 2 ) );
      return m;
    }

    // DoubleComplex to the precision of a kind, and back.
    private static dynamic To( Kind k, DoubleComplexMatrix a )
    {
      dynamic m = Activator.CreateInstance( k.MatType, a.Rows, a.Cols );
      for ( int i = 0; i < a.Rows; ++i )
        for ( int j = 0; j < a.Cols; ++j ) m[i, j] = (dynamic)k.Elem( a[i, j] );
      return m;
    }

    private static dynamic To( Kind k, DoubleComplexVector v )
    {
      dynamic r = Activator.CreateInstance( k.VecType, v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = (dynamic)k.Elem( v[i] );
      return r;
    }

    private static DoubleComplex Z( dynamic e ) { return (DoubleComplex)e; }

    private static DoubleComplexMatrix ZM( dynamic m )
    {
      DoubleComplexMatrix r = new DoubleComplexMatrix( (int)m.Rows, (int)m.Cols );
      for ( int i = 0; i < r.Rows; ++i )
        for ( int j = 0; j < r.Cols; ++j ) r[i, j] = Z( m[i, j] );
      return r;
    }

    private static DoubleComplexVector ZV( dynamic v )
    {
      DoubleComplexVector r = new DoubleComplexVector( (int)v.Length );
      for ( int i = 0; i < r.Length; ++i ) r[i] = Z( v[i] );
      return r;
    }

    private static DoubleComplexMatrix Mul( DoubleComplexMatrix a, DoubleComplexMatrix b ) { return NMathFunctions.Product( a, b ); }
    private static DoubleComplexVector Mul( DoubleComplexMatrix a, DoubleComplexVector x ) { return NMathFunctions.Product( a, x ); }

    /// <summary>Every member of a decomposition of A against Q, R and P formed explicitly.</summary>
    private static void CheckDecomp( Kind k, DoubleComplexMatrix A, dynamic qr, bool pivoted, int front = -1 )
    {
      int m = A.Rows, n = A.Cols, p = Math.Min( m, n );
      double tol = k.Tol;
      DoubleComplexMatrix Q = ZM( qr.Q ), R = ZM( qr.R ), P = ZM( qr.P );
      Assert.Equal( m, Q.Rows ); Assert.Equal( p, Q.Cols ); Assert.Equal( p, R.Rows ); Assert.Equal( n, R.Cols );
      for ( int j = 0; j < n; ++j )
        for ( int i = j + 1; i < p; ++i ) Assert.Equal( (DoubleComplex)0, R[i, j] );
      Check.Close( Mul( A, P ), Mul( Q, R ), tol );
      Check.Close( Identity( p ), Mul( Q.ConjTranspose(), Q ), tol );
      Check.Close( R.Diagonal(), ZV( qr.RDiagonal() ), tol );
      if ( !pivoted ) Check.Close( Identity( n ), P, 0 );
      else // column pivoting leaves the magnitudes on R's diagonal non-increasing (after a fixed front column)
        for ( int i = front < 0 ? 1 : 2; i < p; ++i ) Assert.True( NMathFunctions.Abs( R[i, i] ) <= NMathFunctions.Abs( R[i - 1, i - 1] ) * ( 1 + tol ) );
      if ( front >= 0 ) Assert.Equal( (DoubleComplex)1, P[front, 0] );

      DoubleComplexVector xm = Vec( m, k.Complex ), xn = Vec( n, k.Complex, 2 ), xp = Vec( p, k.Complex, 3 );
      Check.Close( Mul( Q, xp ), ZV( qr.Qx( To( k, xp ) ) ), tol );
      Check.Close( Mul( Q.ConjTranspose(), xm ), ZV( qr.QTx( To( k, xm ) ) ), tol );
      Check.Close( Mul( R, xn ), ZV( qr.Rx( To( k, xn ) ) ), tol );
      Check.Close( Mul( R.Transpose(), xp ), ZV( qr.RTx( To( k, xp ) ) ), tol );
      Check.Close( Mul( P, xn ), ZV( qr.Px( To( k, xn ) ) ), tol );
      Check.Close( Mul( P.Transpose(), xn ), ZV( qr.PTx( To( k, xn ) ) ), tol );
      DoubleComplexMatrix Mp = Mat( p, 2, k.Complex ), Mm = Mat( m, 2, k.Complex );
      Check.Close( Mul( Q, Mp ), ZM( qr.QM( To( k, Mp ) ) ), tol );
      Check.Close( Mul( Q.ConjTranspose(), Mm ), ZM( qr.QTM( To( k, Mm ) ) ), tol );
      if ( m >= n )
      {
        Check.Close( xn, Mul( R, ZV( qr.RInvx( To( k, xn ) ) ) ), tol );
        Check.Close( xn, Mul( R.Transpose(), ZV( qr.RTInvx( To( k, xn ) ) ) ), tol );
      }
    }

    private static DoubleComplexMatrix Identity( int n )
    {
      DoubleComplexMatrix I = new DoubleComplexMatrix( n, n );
      I.Diagonal().Set( 1 );
      return I;
    }

    [Fact]
    public void QR_decompositions_servers_and_least_squares_meet_their_identities()
    {
      foreach ( Kind k in Kinds )
      {
        foreach ( int[] shape in new[] { new[] { 5, 3 }, new[] { 3, 3 }, new[] { 3, 5 } } )
        {
          DoubleComplexMatrix A = Sample( shape[0], shape[1], k.Complex );
          dynamic a = To( k, A );
          CheckDecomp( k, A, k.Decomp( a ), true );

          dynamic server = k.Server();
          server.Pivoting = false;
          dynamic plain = server.GetDecomp( a );
          CheckDecomp( k, A, plain, false );
          server.SetIntialColumn( 1 );   // turns pivoting back on with column 1 kept in front
          server.SetIntialColumn( 9 );   // beyond the matrix: skipped
          CheckDecomp( k, A, server.GetDecomp( a ), true, 1 );
          server.SetFreeColumn( 1 );
          CheckDecomp( k, A, server.GetDecomp( a ), true );

          // Factor refactors, always with pivoting, and drops the cached Q, R and P.
          DoubleComplexMatrix B = Sample( shape[0], shape[1], k.Complex, 3 );
          plain.Factor( To( k, B ) );
          CheckDecomp( k, B, plain, true );
        }

        // Least squares on an overdetermined full-rank system (pivot order 2, 0, 1): the normal
        // equations hold.
        DoubleComplexMatrix F = Sample( 5, 3, k.Complex, 6 ), AH = F.ConjTranspose();
        DoubleComplexVector b = Vec( 5, k.Complex, 4 );
        dynamic ls = k.LeastSq( To( k, F ) );
        DoubleComplexVector x = ZV( ls.Solve( To( k, b ) ) );
        Check.Close( Mul( AH, b ), Mul( AH, Mul( F, x ) ), k.Tol );
        DoubleComplexVector r = Mul( F, x ) - b;
        Check.Close( r, ZV( ls.ResidualVector( To( k, b ) ) ), k.Tol );
        double rr = 0;
        for ( int i = 0; i < r.Length; ++i ) rr += r[i].Real * r[i].Real + r[i].Imag * r[i].Imag;
        Check.Close( rr, (double)ls.ResidualNormSqr( To( k, b ) ), k.Tol );
        Assert.Equal( 3, (int)ls.Rank );
        Assert.True( (bool)ls.IsGood );

        // Rank-deficient: column 2 = column 0 + column 1, found by the tolerance.
        DoubleComplexMatrix D = F.Clone();
        for ( int i = 0; i < 5; ++i ) D[i, 2] = D[i, 0] + D[i, 1];
        ls.Factor( To( k, D ), (dynamic)k.Real( 1e-3 ) );
        Assert.Equal( 2, (int)ls.Rank );
        Assert.False( (bool)ls.IsGood );
        Assert.Equal( 2, (int)k.LeastSqTol( To( k, D ), 1e-3 ).Rank );
        // A wide matrix is never good, whatever its rank.
        dynamic wide = k.LeastSq( To( k, Sample( 3, 5, k.Complex ) ) );
        Assert.Equal( 3, (int)wide.Rank );
        Assert.False( (bool)wide.IsGood );
      }
    }

    [Fact]
    public void Wrong_sizes_throw()
    {
      foreach ( Kind k in Kinds )
      {
        dynamic tall = k.Decomp( To( k, Sample( 5, 3, k.Complex ) ) );
        dynamic wide = k.Decomp( To( k, Sample( 3, 5, k.Complex ) ) );
        dynamic v4 = To( k, Vec( 4, k.Complex ) ), m4 = To( k, Mat( 4, 2, k.Complex ) );
        Assert.Throws<MismatchedSizeException>( () => tall.Px( v4 ) );
        Assert.Throws<MismatchedSizeException>( () => tall.PTx( v4 ) );
        Assert.Throws<MismatchedSizeException>( () => tall.Qx( v4 ) );
        Assert.Throws<MismatchedSizeException>( () => tall.QTx( v4 ) );
        Assert.Throws<MismatchedSizeException>( () => tall.QM( m4 ) );
        Assert.Throws<MismatchedSizeException>( () => tall.QTM( m4 ) );
        Assert.Throws<MismatchedSizeException>( () => tall.Rx( v4 ) );
        Assert.Throws<MismatchedSizeException>( () => wide.RTx( v4 ) );
        Assert.Throws<MismatchedSizeException>( () => tall.RInvx( v4 ) );
        Assert.Throws<MismatchedSizeException>( () => tall.RTInvx( v4 ) );
        Assert.Throws<SingularMatrixException>( () => wide.RInvx( To( k, Vec( 5, k.Complex ) ) ) );
        Assert.Throws<SingularMatrixException>( () => wide.RTInvx( To( k, Vec( 5, k.Complex ) ) ) );
        // A zero column makes R exactly singular: the triangular solve refuses it.
        DoubleComplexMatrix Z = Sample( 3, 3, k.Complex );
        for ( int i = 0; i < 3; ++i ) Z[i, 1] = 0;
        dynamic singular = k.Decomp( To( k, Z ) );
        Assert.Throws<SingularMatrixException>( () => singular.RInvx( To( k, Vec( 3, k.Complex ) ) ) );
        dynamic ls = k.LeastSq( To( k, Sample( 5, 3, k.Complex ) ) );
        Assert.Throws<MismatchedSizeException>( () => ls.Solve( v4 ) );
        Assert.Throws<MismatchedSizeException>( () => ls.ResidualVector( To( k, Vec( 5, k.Complex ) ) ) ); // before any Solve
      }
    }

    [Fact]
    public void Restored_and_cloned_objects_give_the_same_results()
    {
      foreach ( Kind k in Kinds )
      {
        DoubleComplexMatrix A = Sample( 5, 3, k.Complex, 6 );
        dynamic a = To( k, A ), b = To( k, Vec( 5, k.Complex, 4 ) );

        dynamic server = k.Server();
        server.Pivoting = false;
        dynamic plain = server.GetDecomp( a );
        server.SetIntialColumn( 1 );
        dynamic ls = k.LeastSq( a );
        DoubleComplexVector x = ZV( ls.Solve( b ) );
        DoubleComplexMatrix P = ZM( server.GetDecomp( a ).P );
        Assert.Equal( (DoubleComplex)1, P[1, 0] );

        foreach ( dynamic copy in new object[] { Check.Roundtrip<object>( plain ), plain.Clone() } )
        {
          CheckDecomp( k, A, copy, false );
          Check.Close( ZM( plain.R ), ZM( copy.R ), 0 );
        }
        foreach ( dynamic copy in new object[] { Check.Roundtrip<object>( server ), server.Clone() } )
          Check.Close( P, ZM( copy.GetDecomp( a ).P ), 0 );
        foreach ( dynamic copy in new object[] { Check.Roundtrip<object>( ls ), ls.Clone() } )
        {
          Check.Close( ZV( ls.ResidualVector( b ) ), ZV( copy.ResidualVector( b ) ), 0 ); // the kept solution
          Check.Close( x, ZV( copy.Solve( b ) ), 0 );
          Assert.Equal( 3, (int)copy.Rank );
        }
      }
    }
  }
}
