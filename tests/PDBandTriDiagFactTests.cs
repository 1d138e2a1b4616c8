using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;

namespace Tests
{
  /// <summary>
  /// Jobs 11 and 12: the positive-definite band and tridiagonal factorizations. Each test matrix
  /// is A = U'U for an upper band U with a positive diagonal, so A is positive definite and
  /// det(A) is the product of the squares of U's diagonal.
  /// </summary>
  [Collection( Installed.Name )]
  public class PDBandTriDiagFactTests
  {
    const int N = 5;
    const double FloatTol = 1e-4;

    // Band: half-bandwidth 2 (a band matrix's order must be at least 2 * 2 + 1), diagonal of U
    // 2, 1, 3, 1, 1, so det(A) = 36.
    static readonly DoubleComplex[,] BandU = {
      { 2, new DoubleComplex( 1, 0.5 ), new DoubleComplex( 0.5, -1 ), 0, 0 },
      { 0, 1, new DoubleComplex( -1, 0.25 ), new DoubleComplex( 0.5, 0.5 ), 0 },
      { 0, 0, 3, new DoubleComplex( 1, -0.5 ), new DoubleComplex( -0.5, 1 ) },
      { 0, 0, 0, 1, new DoubleComplex( 0.25, 0.5 ) },
      { 0, 0, 0, 0, 1 } };
    const double BandDet = 36;

    // Tridiagonal: diagonal of U 2, 1, 1, 2, 1, so det(A) = 16.
    static readonly DoubleComplex[,] TriU = {
      { 2, new DoubleComplex( 1, -0.5 ), 0, 0, 0 },
      { 0, 1, new DoubleComplex( -1, 1 ), 0, 0 },
      { 0, 0, 1, new DoubleComplex( 0.5, 0.25 ), 0 },
      { 0, 0, 0, 2, new DoubleComplex( -1, -0.5 ) },
      { 0, 0, 0, 0, 1 } };
    const double TriDet = 16;

    static readonly DoubleComplex[] X = { new DoubleComplex( 1, 2 ), new DoubleComplex( -2, 0.5 ), new DoubleComplex( 3, -1 ), new DoubleComplex( 0.5, 1 ), -1 };

    [Fact]
    public void PDBandFacts_solve_invert_and_give_determinant_and_condition()
    {
      DoubleComplex[,] r = Gram( BandU, true ), c = Gram( BandU, false );

      var d = new DoubleSymPDBandFact( DSym( r ) );
      DoubleVector dx = d.Solve( D( Times( r, X, true ) ) ); DoubleMatrix dX = d.Solve( D( Rhs( r, true ) ) ); DoubleMatrix di = d.Inverse();
      Verify( r, true, BandDet, 1e-10, d.Rows, d.Cols, d.IsGood && d.IsPositiveDefinite, i => dx[i], ( i, j ) => dX[i, j], ( i, j ) => di[i, j], d.Determinant(), d.ConditionNumber() );

      var f = new FloatSymPDBandFact( FSym( r ) );
      FloatVector fx = f.Solve( F( Times( r, X, true ) ) ); FloatMatrix fX = f.Solve( F( Rhs( r, true ) ) ); FloatMatrix fi = f.Inverse();
      Verify( r, true, BandDet, FloatTol, f.Rows, f.Cols, f.IsGood && f.IsPositiveDefinite, i => fx[i], ( i, j ) => fX[i, j], ( i, j ) => fi[i, j], f.Determinant(), f.ConditionNumber() );

      var z = new DoubleHermitianPDBandFact( DHerm( c ) );
      DoubleComplexVector zx = z.Solve( Z( Times( c, X, false ) ) ); DoubleComplexMatrix zX = z.Solve( Z( Rhs( c, false ) ) ); DoubleComplexMatrix zi = z.Inverse();
      Verify( c, false, BandDet, 1e-10, z.Rows, z.Cols, z.IsGood && z.IsPositiveDefinite, i => zx[i], ( i, j ) => zX[i, j], ( i, j ) => zi[i, j], z.Determinant(), z.ConditionNumber() );

      var k = new FloatHermitianPDBandFact( FHerm( c ) );
      FloatComplexVector kx = k.Solve( C( Times( c, X, false ) ) ); FloatComplexMatrix kX = k.Solve( C( Rhs( c, false ) ) ); FloatComplexMatrix ki = k.Inverse();
      Verify( c, false, BandDet, FloatTol, k.Rows, k.Cols, k.IsGood && k.IsPositiveDefinite, i => kx[i], ( i, j ) => kX[i, j], ( i, j ) => ki[i, j], k.Determinant(), k.ConditionNumber() );
      Assert.Equal( new[] { 2, 2, 2, 2 }, new[] { d.HalfBandwidth, f.HalfBandwidth, z.HalfBandwidth, k.HalfBandwidth } );
    }

    [Fact]
    public void PDTriDiagFacts_solve_invert_and_give_determinant_and_condition()
    {
      DoubleComplex[,] r = Gram( TriU, true ), c = Gram( TriU, false );

      var d = new DoubleSymPDTriDiagFact( DTri( r ) );
      DoubleVector dx = d.Solve( D( Times( r, X, true ) ) ); DoubleMatrix dX = d.Solve( D( Rhs( r, true ) ) ); DoubleMatrix di = d.Inverse();
      Verify( r, true, TriDet, 1e-10, d.Rows, d.Cols, d.IsGood && d.IsPositiveDefinite, i => dx[i], ( i, j ) => dX[i, j], ( i, j ) => di[i, j], d.Determinant(), d.ConditionNumber() );

      var f = new FloatSymPDTriDiagFact( FTri( r ) );
      FloatVector fx = f.Solve( F( Times( r, X, true ) ) ); FloatMatrix fX = f.Solve( F( Rhs( r, true ) ) ); FloatMatrix fi = f.Inverse();
      Verify( r, true, TriDet, FloatTol, f.Rows, f.Cols, f.IsGood && f.IsPositiveDefinite, i => fx[i], ( i, j ) => fX[i, j], ( i, j ) => fi[i, j], f.Determinant(), f.ConditionNumber() );

      var z = new DoubleHermPDTriDiagFact( ZTri( c ) );
      DoubleComplexVector zx = z.Solve( Z( Times( c, X, false ) ) ); DoubleComplexMatrix zX = z.Solve( Z( Rhs( c, false ) ) ); DoubleComplexMatrix zi = z.Inverse();
      Verify( c, false, TriDet, 1e-10, z.Rows, z.Cols, z.IsGood && z.IsPositiveDefinite, i => zx[i], ( i, j ) => zX[i, j], ( i, j ) => zi[i, j], z.Determinant(), z.ConditionNumber() );

      var k = new FloatHermPDTriDiagFact( CTri( c ) );
      FloatComplexVector kx = k.Solve( C( Times( c, X, false ) ) ); FloatComplexMatrix kX = k.Solve( C( Rhs( c, false ) ) ); FloatComplexMatrix ki = k.Inverse();
      Verify( c, false, TriDet, FloatTol, k.Rows, k.Cols, k.IsGood && k.IsPositiveDefinite, i => kx[i], ( i, j ) => kX[i, j], ( i, j ) => ki[i, j], k.Determinant(), k.ConditionNumber() );
    }

    [Fact]
    public void Not_positive_definite_refuses_Solve_and_Inverse_until_refactored()
    {
      // The leading 2 x 2 minor is 1 - 4 < 0.
      var bad = new DoubleComplex[N, N];
      for ( int i = 0; i < N; ++i ) bad[i, i] = 1;
      bad[0, 1] = bad[1, 0] = 2;
      DoubleComplex[,] band = Gram( BandU, false ), tri = Gram( TriU, false );
      DoubleComplex[] b = new DoubleComplex[N];

      var d = new DoubleSymPDBandFact( DSym( bad ) );
      NotPD( d.IsPositiveDefinite || d.IsGood, () => d.Solve( D( b ) ), () => d.Inverse(), d.Determinant(), d.ConditionNumber() );
      d.Factor( DSym( band ) ); Assert.True( d.IsGood ); d.Inverse();
      var f = new FloatSymPDBandFact( FSym( bad ) );
      NotPD( f.IsPositiveDefinite || f.IsGood, () => f.Solve( F( b ) ), () => f.Inverse(), f.Determinant(), f.ConditionNumber() );
      f.Factor( FSym( band ) ); Assert.True( f.IsGood ); f.Inverse();
      var z = new DoubleHermitianPDBandFact( DHerm( bad ) );
      NotPD( z.IsPositiveDefinite || z.IsGood, () => z.Solve( Z( b ) ), () => z.Inverse(), z.Determinant().Real, z.ConditionNumber() );
      z.Factor( DHerm( band ) ); Assert.True( z.IsGood ); z.Inverse();
      var k = new FloatHermitianPDBandFact( FHerm( bad ) );
      NotPD( k.IsPositiveDefinite || k.IsGood, () => k.Solve( C( b ) ), () => k.Inverse(), k.Determinant().Real, k.ConditionNumber() );
      k.Factor( FHerm( band ) ); Assert.True( k.IsGood ); k.Inverse();

      var dt = new DoubleSymPDTriDiagFact( DTri( bad ) );
      NotPD( dt.IsPositiveDefinite || dt.IsGood, () => dt.Solve( D( b ) ), () => dt.Inverse(), dt.Determinant(), dt.ConditionNumber() );
      dt.Factor( DTri( tri ) ); Assert.True( dt.IsGood ); dt.Inverse();
      var ft = new FloatSymPDTriDiagFact( FTri( bad ) );
      NotPD( ft.IsPositiveDefinite || ft.IsGood, () => ft.Solve( F( b ) ), () => ft.Inverse(), ft.Determinant(), ft.ConditionNumber() );
      ft.Factor( FTri( tri ) ); Assert.True( ft.IsGood ); ft.Inverse();
      var zt = new DoubleHermPDTriDiagFact( ZTri( bad ) );
      NotPD( zt.IsPositiveDefinite || zt.IsGood, () => zt.Solve( Z( b ) ), () => zt.Inverse(), zt.Determinant().Real, zt.ConditionNumber() );
      zt.Factor( ZTri( tri ) ); Assert.True( zt.IsGood ); zt.Inverse();
      var kt = new FloatHermPDTriDiagFact( CTri( bad ) );
      NotPD( kt.IsPositiveDefinite || kt.IsGood, () => kt.Solve( C( b ) ), () => kt.Inverse(), kt.Determinant().Real, kt.ConditionNumber() );
      kt.Factor( CTri( tri ) ); Assert.True( kt.IsGood ); kt.Inverse();
    }

    [Fact]
    public void Wrong_length_right_side_and_non_square_tridiagonal_input_throw()
    {
      DoubleComplex[,] band = Gram( BandU, false ), tri = Gram( TriU, false );
      DoubleComplex[] b = new DoubleComplex[N - 1];
      Assert.Throws<MismatchedSizeException>( () => new DoubleSymPDBandFact( DSym( band ) ).Solve( D( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatSymPDBandFact( FSym( band ) ).Solve( F( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new DoubleHermitianPDBandFact( DHerm( band ) ).Solve( Z( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatHermitianPDBandFact( FHerm( band ) ).Solve( C( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new DoubleSymPDTriDiagFact( DTri( tri ) ).Solve( D( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatSymPDTriDiagFact( FTri( tri ) ).Solve( F( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new DoubleHermPDTriDiagFact( ZTri( tri ) ).Solve( Z( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatHermPDTriDiagFact( CTri( tri ) ).Solve( C( b ) ) );

      // Band matrices are square by construction; a tridiagonal one need not be.
      Assert.Throws<MatrixNotSquareException>( () => new DoubleSymPDTriDiagFact( new DoubleTriDiagMatrix( N, N + 1 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FloatSymPDTriDiagFact( new FloatTriDiagMatrix( N, N + 1 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new DoubleHermPDTriDiagFact( new DoubleComplexTriDiagMatrix( N, N + 1 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FloatHermPDTriDiagFact( new FloatComplexTriDiagMatrix( N, N + 1 ) ) );
    }

    [Fact]
    public void Restored_and_cloned_factorizations_match_the_original()
    {
      DoubleComplex[,] rb = Gram( BandU, true ), cb = Gram( BandU, false ), rt = Gram( TriU, true ), ct = Gram( TriU, false );
      DoubleComplex[] b = { 1, new DoubleComplex( 2, -1 ), -3, new DoubleComplex( 0.5, 2 ), 4 };
      DoubleComplex[] br = { 1, 2, -3, 0.5, 4 };
      // A clone must not share storage: refactoring the original (to 3 I) leaves it unchanged.
      var other = new DoubleComplex[N, N];
      for ( int i = 0; i < N; ++i ) other[i, i] = 3;

      var d = new DoubleSymPDBandFact( DSym( rb ) );
      Same( d, Check.Roundtrip( d ), (DoubleSymPDBandFact)d.Clone(), o => o.Solve( D( br ) ), o => o.Determinant(), o => o.ConditionNumber(), o => o.Factor( DSym( other ) ), 1e-12 );
      var f = new FloatSymPDBandFact( FSym( rb ) );
      Same( f, Check.Roundtrip( f ), (FloatSymPDBandFact)f.Clone(), o => o.Solve( F( br ) ), o => o.Determinant(), o => o.ConditionNumber(), o => o.Factor( FSym( other ) ), 1e-6 );
      var z = new DoubleHermitianPDBandFact( DHerm( cb ) );
      Same( z, Check.Roundtrip( z ), (DoubleHermitianPDBandFact)z.Clone(), o => o.Solve( Z( b ) ), o => o.Determinant(), o => o.ConditionNumber(), o => o.Factor( DHerm( other ) ), 1e-12 );
      var k = new FloatHermitianPDBandFact( FHerm( cb ) );
      Same( k, Check.Roundtrip( k ), (FloatHermitianPDBandFact)k.Clone(), o => o.Solve( C( b ) ), o => o.Determinant(), o => o.ConditionNumber(), o => o.Factor( FHerm( other ) ), 1e-6 );


      var dt = new DoubleSymPDTriDiagFact( DTri( rt ) );
      Same( dt, Check.Roundtrip( dt ), (DoubleSymPDTriDiagFact)dt.Clone(), o => o.Solve( D( br ) ), o => o.Determinant(), o => o.ConditionNumber(), o => o.Factor( DTri( other ) ), 1e-12 );
      var ft = new FloatSymPDTriDiagFact( FTri( rt ) );
      Same( ft, Check.Roundtrip( ft ), (FloatSymPDTriDiagFact)ft.Clone(), o => o.Solve( F( br ) ), o => o.Determinant(), o => o.ConditionNumber(), o => o.Factor( FTri( other ) ), 1e-6 );
      var zt = new DoubleHermPDTriDiagFact( ZTri( ct ) );
      Same( zt, Check.Roundtrip( zt ), (DoubleHermPDTriDiagFact)zt.Clone(), o => o.Solve( Z( b ) ), o => o.Determinant(), o => o.ConditionNumber(), o => o.Factor( ZTri( other ) ), 1e-12 );
      var kt = new FloatHermPDTriDiagFact( CTri( ct ) );
      Same( kt, Check.Roundtrip( kt ), (FloatHermPDTriDiagFact)kt.Clone(), o => o.Solve( C( b ) ), o => o.Determinant(), o => o.ConditionNumber(), o => o.Factor( CTri( other ) ), 1e-6 );
    }

    // ---- helpers ----

    /// <summary>
    /// Checks a factorization of the dense matrix a against the identities: Solve(A X) = X for a
    /// vector and for the two-column right side [A X, 2 A X], Inverse A = I, the determinant, and
    /// ConditionNumber = 1/(norm1(A) norm1(inverse)) (LAPACK's estimate, close on a small matrix).
    /// </summary>
    static void Verify( DoubleComplex[,] a, bool real, double det, double tol, int rows, int cols, bool good,
      Func<int, DoubleComplex> x, Func<int, int, DoubleComplex> xx, Func<int, int, DoubleComplex> inv,
      DoubleComplex determinant, double rcond )
    {
      Assert.True( good );
      Assert.Equal( N, rows );
      Assert.Equal( N, cols );
      for ( int i = 0; i < N; ++i )
      {
        DoubleComplex xi = real ? X[i].Real : X[i];
        Check.Close( xi, x( i ), tol );
        Check.Close( xi, xx( i, 0 ), tol );
        Check.Close( 2 * xi, xx( i, 1 ), tol );
        for ( int j = 0; j < N; ++j )
        {
          DoubleComplex s = 0;
          for ( int m = 0; m < N; ++m ) s += inv( i, m ) * a[m, j];
          Check.Close( i == j ? 1 : 0, s, tol );
        }
      }
      Check.Close( det, determinant, tol );
      double invNorm = 0;
      for ( int j = 0; j < N; ++j )
      {
        double sum = 0;
        for ( int i = 0; i < N; ++i ) sum += Abs( inv( i, j ) );
        invNorm = Math.Max( invNorm, sum );
      }
      Check.Close( 1 / ( Norm1( a ) * invNorm ), rcond, 0.02 );
    }

    static void NotPD( bool good, Action solve, Action inverse, double det, double rcond )
    {
      Assert.False( good );
      Assert.Throws<SingularMatrixException>( solve );
      Assert.Throws<SingularMatrixException>( inverse );
      Assert.Equal( 0.0, det );
      Assert.Equal( 0.0, rcond );
    }

    static void Same<T, V, S>( T original, T restored, T clone, Func<T, V> solve, Func<T, S> det, Func<T, double> rcond, Action<T> refactor, double tol )
    {
      DoubleComplexVector x = Vec( solve( original ) );
      DoubleComplex dt = Cx( det( original ) );
      double rc = rcond( original );
      refactor( original );
      foreach ( T copy in new[] { restored, clone } )
      {
        Check.Close( x, Vec( solve( copy ) ), tol );
        Check.Close( dt, Cx( det( copy ) ), tol );
        Check.Close( rc, rcond( copy ), tol );
      }
    }

    static DoubleComplexVector Vec( object v )
    {
      if ( v is DoubleVector ) return (DoubleVector)v;
      if ( v is FloatVector ) return (DoubleVector)(FloatVector)v;
      if ( v is FloatComplexVector ) return (FloatComplexVector)v;
      return (DoubleComplexVector)v;
    }

    static DoubleComplex Cx( object s )
    {
      if ( s is double ) return (double)s;
      if ( s is float ) return (float)s;
      if ( s is FloatComplex ) return (FloatComplex)s;
      return (DoubleComplex)s;
    }

    /// <summary>U'U (conjugate transpose), with U's real part only when real is set.</summary>
    static DoubleComplex[,] Gram( DoubleComplex[,] u, bool real )
    {
      var a = new DoubleComplex[N, N];
      for ( int i = 0; i < N; ++i )
        for ( int j = 0; j < N; ++j )
          for ( int m = 0; m < N; ++m )
            a[i, j] += real ? (DoubleComplex)( u[m, i].Real * u[m, j].Real ) : NMathFunctions.Conj( u[m, i] ) * u[m, j];
      return a;
    }

    static DoubleComplex[] Times( DoubleComplex[,] a, DoubleComplex[] x, bool real )
    {
      var b = new DoubleComplex[N];
      for ( int i = 0; i < N; ++i ) for ( int j = 0; j < N; ++j ) b[i] += a[i, j] * ( real ? x[j].Real : x[j] );
      return b;
    }

    /// <summary>The right side [A X, 2 A X].</summary>
    static DoubleComplex[,] Rhs( DoubleComplex[,] a, bool real )
    {
      DoubleComplex[] b = Times( a, X, real );
      var r = new DoubleComplex[N, 2];
      for ( int i = 0; i < N; ++i ) { r[i, 0] = b[i]; r[i, 1] = 2 * b[i]; }
      return r;
    }

    static double Abs( DoubleComplex c ) { return Math.Sqrt( c.Real * c.Real + c.Imag * c.Imag ); }

    static double Norm1( DoubleComplex[,] a )
    {
      double best = 0;
      for ( int j = 0; j < N; ++j )
      {
        double sum = 0;
        for ( int i = 0; i < N; ++i ) sum += Abs( a[i, j] );
        best = Math.Max( best, sum );
      }
      return best;
    }

    // Dense values into the library's types.
    static DoubleVector D( DoubleComplex[] v ) { var r = new DoubleVector( v.Length ); for ( int i = 0; i < v.Length; ++i ) r[i] = v[i].Real; return r; }
    static FloatVector F( DoubleComplex[] v ) { var r = new FloatVector( v.Length ); for ( int i = 0; i < v.Length; ++i ) r[i] = (float)v[i].Real; return r; }
    static DoubleComplexVector Z( DoubleComplex[] v ) { var r = new DoubleComplexVector( v.Length ); for ( int i = 0; i < v.Length; ++i ) r[i] = v[i]; return r; }
    static FloatComplexVector C( DoubleComplex[] v ) { var r = new FloatComplexVector( v.Length ); for ( int i = 0; i < v.Length; ++i ) r[i] = (FloatComplex)v[i]; return r; }
    static DoubleMatrix D( DoubleComplex[,] m ) { var r = new DoubleMatrix( N, 2 ); for ( int i = 0; i < N; ++i ) for ( int j = 0; j < 2; ++j ) r[i, j] = m[i, j].Real; return r; }
    static FloatMatrix F( DoubleComplex[,] m ) { var r = new FloatMatrix( N, 2 ); for ( int i = 0; i < N; ++i ) for ( int j = 0; j < 2; ++j ) r[i, j] = (float)m[i, j].Real; return r; }
    static DoubleComplexMatrix Z( DoubleComplex[,] m ) { var r = new DoubleComplexMatrix( N, 2 ); for ( int i = 0; i < N; ++i ) for ( int j = 0; j < 2; ++j ) r[i, j] = m[i, j]; return r; }
    static FloatComplexMatrix C( DoubleComplex[,] m ) { var r = new FloatComplexMatrix( N, 2 ); for ( int i = 0; i < N; ++i ) for ( int j = 0; j < 2; ++j ) r[i, j] = (FloatComplex)m[i, j]; return r; }

    /// <summary>Calls set(i, j) for every (i, j) with i - lo &lt;= j &lt;= i + hi.</summary>
    static void Each( int lo, int hi, Action<int, int> set )
    {
      for ( int i = 0; i < N; ++i ) for ( int j = Math.Max( 0, i - lo ); j <= Math.Min( N - 1, i + hi ); ++j ) set( i, j );
    }

    // Band matrices of half-bandwidth 2 (upper triangle given), tridiagonal ones (all three diagonals).
    static DoubleSymBandMatrix DSym( DoubleComplex[,] a ) { var m = new DoubleSymBandMatrix( N, 2 ); Each( 0, 2, ( i, j ) => m[i, j] = a[i, j].Real ); return m; }
    static FloatSymBandMatrix FSym( DoubleComplex[,] a ) { var m = new FloatSymBandMatrix( N, 2 ); Each( 0, 2, ( i, j ) => m[i, j] = (float)a[i, j].Real ); return m; }
    static DoubleHermitianBandMatrix DHerm( DoubleComplex[,] a ) { var m = new DoubleHermitianBandMatrix( N, 2 ); Each( 0, 2, ( i, j ) => m[i, j] = a[i, j] ); return m; }
    static FloatHermitianBandMatrix FHerm( DoubleComplex[,] a ) { var m = new FloatHermitianBandMatrix( N, 2 ); Each( 0, 2, ( i, j ) => m[i, j] = (FloatComplex)a[i, j] ); return m; }
    static DoubleTriDiagMatrix DTri( DoubleComplex[,] a ) { var m = new DoubleTriDiagMatrix( N, N ); Each( 1, 1, ( i, j ) => m[i, j] = a[i, j].Real ); return m; }
    static FloatTriDiagMatrix FTri( DoubleComplex[,] a ) { var m = new FloatTriDiagMatrix( N, N ); Each( 1, 1, ( i, j ) => m[i, j] = (float)a[i, j].Real ); return m; }
    // Element min(i, j) of diagonal j - i is (i, j).
    static DoubleComplexTriDiagMatrix ZTri( DoubleComplex[,] a ) { var m = new DoubleComplexTriDiagMatrix( N, N ); Each( 1, 1, ( i, j ) => m.Diagonal( j - i )[Math.Min( i, j )] = a[i, j] ); return m; }
    static FloatComplexTriDiagMatrix CTri( DoubleComplex[,] a ) { var m = new FloatComplexTriDiagMatrix( N, N ); Each( 1, 1, ( i, j ) => m.Diagonal( j - i )[Math.Min( i, j )] = (FloatComplex)a[i, j] ); return m; }
  }
}
