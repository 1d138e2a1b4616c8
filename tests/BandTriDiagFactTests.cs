/*
 * Tests the band and tridiagonal LU factorization classes in double, float, double complex and
 * float complex precision against answers computed here independently. Each test matrix is one
 * entry function over the reference tables. Builders copy its band into the library's band or
 * tridiagonal storage in the wanted precision, and converters move right-hand sides and results
 * between precisions so Verify can check them all as DoubleComplex. Verify multiplies solutions
 * and the inverse back by the dense matrix, expands the determinant by cofactors and recomputes
 * both norms. Further tests cover singular input, wrong shapes, a rejected norm type, factoring
 * without the estimate, and serialization and cloning.
 */
using System;
using System.Reflection;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;

namespace Tests
{
  /// <summary>
  /// Jobs 7 and 8: band and tridiagonal LU factorizations in the four precisions. The matrices
  /// need row interchanges (an odd number of them), so the determinant's sign is tested, and the
  /// one and infinity norms differ, so the two condition estimates cannot stand in for each other.
  /// </summary>
  [Collection( Installed.Name )]
  public class BandTriDiagFactTests
  {
    /// <summary>
    /// N, KL and KU are the band matrix's order and its numbers of sub- and superdiagonals; T is
    /// the order of the tridiagonal matrix.
    /// </summary>
    private const int N = 5, KL = 1, KU = 2, T = 4;
    /// <summary>
    /// Tol is used for double results and FTol for float ones; Check.Close scales either by the
    /// expected magnitude once that exceeds 1.
    /// </summary>
    private const double Tol = 1e-10, FTol = 1e-4;

    // A 5x5 band matrix with one subdiagonal and two superdiagonals, and a 4x4 tridiagonal one.
    private static readonly double[,] BandRe = { { -1, 2, -1, 0, 0 }, { 3, -1, 3, 2, 0 }, { 0, -5, -5, 5, 3 }, { 0, 0, -2, 4, 1 }, { 0, 0, 0, -1, 4 } };
    /// <summary>
    /// Every table entry outside its band must stay zero: Fill copies only the band into the
    /// library's storage, while Verify reads the full tables as the dense reference, so a nonzero
    /// entry there would make the two disagree. The imaginary tables are read only where complex is
    /// true.
    /// </summary>
    private static readonly double[,] BandIm = { { 3, -3, 0, 0, 0 }, { 3, 2, -3, 3, 0 }, { 0, 3, -3, -2, 3 }, { 0, 0, -2, -1, 3 }, { 0, 0, 0, 3, -3 } };
    private static readonly double[,] TriRe = { { 4, -4, 0, 0 }, { -2, -2, -1, 0 }, { 0, -5, 5, -4 }, { 0, 0, 4, -3 } };
    private static readonly double[,] TriIm = { { -3, 1, 0, 0 }, { -1, -2, -1, 0 }, { 0, 2, 2, 1 }, { 0, 0, -1, -3 } };

    /// <summary>
    /// Gives entry (i, j) from a real and an imaginary table; with complex false the imaginary
    /// table is ignored, so the real and complex cases share one source.
    /// </summary>
    private static Func<int, int, DoubleComplex> Entries( double[,] re, double[,] im, bool complex )
    {
      return ( i, j ) => new DoubleComplex( re[i, j], complex ? im[i, j] : 0.0 );
    }

    // Column 0 zero: exactly singular, at the first pivot.
    private static Func<int, int, DoubleComplex> ZeroCol( Func<int, int, DoubleComplex> e ) { return ( i, j ) => j == 0 ? 0.0 : e( i, j ); }

    // Another matrix of the same shape, to refactor with.
    private static Func<int, int, DoubleComplex> Other( Func<int, int, DoubleComplex> e ) { return ( i, j ) => e( i, j ) + ( i == j ? 10.0 : 0.0 ); }

    /// <summary>Calls set( k, t, entry ) for place t of every diagonal k from -kl to ku of an n x n matrix.</summary>
    private static void Fill( int n, int kl, int ku, Func<int, int, DoubleComplex> e, Action<int, int, DoubleComplex> set )
    {
      // Diagonal k has n - |k| places. For k >= 0, place t is entry (t, t+k); for k < 0 it is
      // (t-k, t), that is (t+|k|, t). With n = 5, k = 2 gives (0,2), (1,3), (2,4) and k = -1 gives
      // (1,0) to (4,3). Entries outside diagonals -kl..ku are never read.
      for ( int k = -kl; k <= ku; ++k )
        for ( int t = 0; t < n - Math.Abs( k ); ++t )
          set( k, t, k >= 0 ? e( t, t + k ) : e( t - k, t ) );
    }

    /// <summary>
    /// DB to CT build the library matrix of each precision from one entry function: the real
    /// builders keep only Real, the float ones narrow, and the tridiagonal ones call Fill with one
    /// diagonal on each side. The small integer entries of the tables narrow to float exactly.
    /// </summary>
    private static DoubleBandMatrix DB( Func<int, int, DoubleComplex> e ) { var A = new DoubleBandMatrix( N, N, KL, KU ); Fill( N, KL, KU, e, ( k, t, z ) => A.Diagonal( k )[t] = z.Real ); return A; }
    private static FloatBandMatrix FB( Func<int, int, DoubleComplex> e ) { var A = new FloatBandMatrix( N, N, KL, KU ); Fill( N, KL, KU, e, ( k, t, z ) => A.Diagonal( k )[t] = (float)z.Real ); return A; }
    private static DoubleComplexBandMatrix ZB( Func<int, int, DoubleComplex> e ) { var A = new DoubleComplexBandMatrix( N, N, KL, KU ); Fill( N, KL, KU, e, ( k, t, z ) => A.Diagonal( k )[t] = z ); return A; }
    private static FloatComplexBandMatrix CB( Func<int, int, DoubleComplex> e ) { var A = new FloatComplexBandMatrix( N, N, KL, KU ); Fill( N, KL, KU, e, ( k, t, z ) => A.Diagonal( k )[t] = (FloatComplex)z ); return A; }
    private static DoubleTriDiagMatrix DT( Func<int, int, DoubleComplex> e ) { var A = new DoubleTriDiagMatrix( T, T ); Fill( T, 1, 1, e, ( k, t, z ) => A.Diagonal( k )[t] = z.Real ); return A; }
    private static FloatTriDiagMatrix FT( Func<int, int, DoubleComplex> e ) { var A = new FloatTriDiagMatrix( T, T ); Fill( T, 1, 1, e, ( k, t, z ) => A.Diagonal( k )[t] = (float)z.Real ); return A; }
    private static DoubleComplexTriDiagMatrix ZT( Func<int, int, DoubleComplex> e ) { var A = new DoubleComplexTriDiagMatrix( T, T ); Fill( T, 1, 1, e, ( k, t, z ) => A.Diagonal( k )[t] = z ); return A; }
    private static FloatComplexTriDiagMatrix CT( Func<int, int, DoubleComplex> e ) { var A = new FloatComplexTriDiagMatrix( T, T ); Fill( T, 1, 1, e, ( k, t, z ) => A.Diagonal( k )[t] = (FloatComplex)z ); return A; }

    /// <summary>Right-hand sides: n x cols, complex or with the imaginary parts dropped.</summary>
    private static DoubleComplexMatrix Rhs( int n, int cols, bool complex )
    {
      // Entry (i, j) is (i+1-2j) + (j-i)i when complex is true, otherwise just its real part. For
      // n = 2 and cols = 2, column 0 is (1, 2-1i) and column 1 is (-1+1i, 0). Verify regenerates
      // these from the same arguments as the expected right-hand sides.
      var B = new DoubleComplexMatrix( n, cols );
      for ( int i = 0; i < n; ++i )
        for ( int j = 0; j < cols; ++j )
          B[i, j] = new DoubleComplex( i + 1 - 2 * j, complex ? j - i : 0 );
      return B;
    }

    /// <summary>
    /// D, F and C narrow a DoubleComplexMatrix to the real double, float and float complex inputs
    /// the other factorization types take; D and F drop the imaginary part.
    /// </summary>
    private static DoubleMatrix D( DoubleComplexMatrix Z ) { var M = new DoubleMatrix( Z.Rows, Z.Cols ); for ( int i = 0; i < Z.Rows; ++i ) for ( int j = 0; j < Z.Cols; ++j ) M[i, j] = Z[i, j].Real; return M; }
    private static FloatMatrix F( DoubleComplexMatrix Z ) { var M = new FloatMatrix( Z.Rows, Z.Cols ); for ( int i = 0; i < Z.Rows; ++i ) for ( int j = 0; j < Z.Cols; ++j ) M[i, j] = (float)Z[i, j].Real; return M; }
    private static FloatComplexMatrix C( DoubleComplexMatrix Z ) { var M = new FloatComplexMatrix( Z.Rows, Z.Cols ); for ( int i = 0; i < Z.Rows; ++i ) for ( int j = 0; j < Z.Cols; ++j ) M[i, j] = (FloatComplex)Z[i, j]; return M; }

    /// <summary>
    /// The Z overloads widen results back to DoubleComplex so Verify and Same can check all eight
    /// types with one set of checks; the DoubleComplexMatrix overload returns its argument itself,
    /// not a copy.
    /// </summary>
    private static DoubleComplexMatrix Z( DoubleMatrix M ) { var R = new DoubleComplexMatrix( M.Rows, M.Cols ); for ( int i = 0; i < M.Rows; ++i ) for ( int j = 0; j < M.Cols; ++j ) R[i, j] = M[i, j]; return R; }
    private static DoubleComplexMatrix Z( FloatMatrix M ) { var R = new DoubleComplexMatrix( M.Rows, M.Cols ); for ( int i = 0; i < M.Rows; ++i ) for ( int j = 0; j < M.Cols; ++j ) R[i, j] = M[i, j]; return R; }
    private static DoubleComplexMatrix Z( DoubleComplexMatrix M ) { return M; }
    private static DoubleComplexMatrix Z( FloatComplexMatrix M ) { var R = new DoubleComplexMatrix( M.Rows, M.Cols ); for ( int i = 0; i < M.Rows; ++i ) for ( int j = 0; j < M.Cols; ++j ) R[i, j] = M[i, j]; return R; }
    /// <summary>
    /// A FloatVector is widened in two steps, by the cast to DoubleVector and then by the
    /// conversion to DoubleComplexVector that the return type requires.
    /// </summary>
    private static DoubleComplexVector Z( FloatVector v ) { return (DoubleVector)v; }

    /// <summary>
    /// Cofactor expansion along row 0: each minor drops row 0 and column j, and the sign alternates
    /// with j, so a 2x2 gives a00 a11 - a01 a10. The work grows factorially, which suits only
    /// orders as small as N and T, but it involves no pivoting, so it checks the sign that the row
    /// interchanges leave on the factored determinant.
    /// </summary>
    private static DoubleComplex Det( DoubleComplex[,] a )
    {
      int n = a.GetLength( 0 );
      // Order 1 ends the recursion with the single entry.
      if ( n == 1 ) return a[0, 0];
      DoubleComplex sum = 0.0;
      for ( int j = 0; j < n; ++j )
      {
        var minor = new DoubleComplex[n - 1, n - 1];
        for ( int r = 1; r < n; ++r )
          for ( int c = 0, m = 0; c < n; ++c )
            if ( c != j ) minor[r - 1, m++] = a[r, c];
        sum += ( j % 2 == 0 ? a[0, j] : -a[0, j] ) * Det( minor );
      }
      return sum;
    }

    /// <summary>
    /// Modulus of z, computed directly from its parts.
    /// </summary>
    private static double Abs( DoubleComplex z ) { return Math.Sqrt( z.Real * z.Real + z.Imag * z.Imag ); }

    /// <summary>
    /// With one true, the sum for i runs down column i over entries (j, i), giving the one norm,
    /// the largest column sum of moduli; with one false it runs along row i, giving the infinity
    /// norm. For [[1, 2], [3, 4]] the one norm is 6 and the infinity norm is 7.
    /// </summary>
    private static double Norm( Func<int, int, DoubleComplex> a, int n, bool one )
    {
      double best = 0;
      for ( int i = 0; i < n; ++i )
      {
        double s = 0;
        for ( int j = 0; j < n; ++j ) s += Abs( one ? a( j, i ) : a( i, j ) );
        best = Math.Max( best, s );
      }
      return best;
    }

    /// <summary>The n x cols product of l (n x n) and r (n x cols), given by their entries.</summary>
    private static DoubleComplexMatrix Times( Func<int, int, DoubleComplex> l, Func<int, int, DoubleComplex> r, int n, int cols )
    {
      // Both factors are given by functions, so the dense reference, a solution or an inverse can
      // stand on either side; each R[i, j] accumulates its n products in place.
      var R = new DoubleComplexMatrix( n, cols );
      for ( int i = 0; i < n; ++i )
        for ( int j = 0; j < cols; ++j )
          for ( int k = 0; k < n; ++k ) R[i, j] += l( i, k ) * r( k, j );
      return R;
    }

    /// <summary>
    /// Checks one factorization's answers against A: A x = b, A X = B, inverse times A = I, the
    /// determinant by cofactors, and the condition estimates against 1/(norm(A) norm(inverse)).
    /// </summary>
    private static void Verify( Func<int, int, DoubleComplex> a, int n, bool complex, DoubleComplexVector x, DoubleComplexMatrix X,
      DoubleComplexMatrix inv, DoubleComplex det, double rc, double rc1, double rcInf, double tol )
    {
      var dense = new DoubleComplex[n, n];
      var I = new DoubleComplexMatrix( n, n );
      for ( int i = 0; i < n; ++i ) { I[i, i] = 1.0; for ( int j = 0; j < n; ++j ) dense[i, j] = a( i, j ); }
      Func<int, int, DoubleComplex> ai = ( i, j ) => inv[i, j];
      // A x and A X are compared with Rhs regenerated from n and complex, so the caller must have
      // solved with Rhs built from those same arguments.
      Check.Close( Rhs( n, 1, complex ).Col( 0 ), Times( a, ( i, j ) => x[i], n, 1 ).Col( 0 ), tol );
      Check.Close( Rhs( n, 2, complex ), Times( a, ( i, j ) => X[i, j], n, 2 ), tol );
      Check.Close( I, Times( ai, a, n, n ), tol );
      Check.Close( Det( dense ), det, tol );
      // ConditionNumber() with no norm must equal the one-norm value exactly: tol 0 makes Close
      // require equality.
      Check.Close( rc1, rc, 0 );
      // The library values are compared as reciprocals, 1 / (norm(A) norm(inverse)), using the
      // inverse the library itself returned.
      Check.Close( 1 / ( Norm( a, n, true ) * Norm( ai, n, true ) ), rc1, tol );
      Check.Close( 1 / ( Norm( a, n, false ) * Norm( ai, n, false ) ), rcInf, tol );
    }

    [Fact]
    public void Band_and_tridiagonal_factorizations_solve_invert_and_give_determinant_and_condition()
    {
      // The real cases use the tables with the imaginary parts dropped, and the complex cases use
      // them whole.
      var band = Entries( BandRe, BandIm, false );
      var zband = Entries( BandRe, BandIm, true );
      var tri = Entries( TriRe, TriIm, false );
      var ztri = Entries( TriRe, TriIm, true );
      // Lowercase names are one-column right-hand sides and uppercase ones two-column; the z ones
      // keep their imaginary parts for the complex types.
      DoubleComplexMatrix bn = Rhs( N, 1, false ), Bn = Rhs( N, 2, false ), zbn = Rhs( N, 1, true ), ZBn = Rhs( N, 2, true );
      DoubleComplexMatrix bt = Rhs( T, 1, false ), Bt = Rhs( T, 2, false ), zbt = Rhs( T, 1, true ), ZBt = Rhs( T, 2, true );

      // Each is made from a singular matrix first, then factored again: Factor must replace all of it.
      var db = new DoubleBandFact( DB( ZeroCol( band ) ) ); db.Factor( DB( band ) );
      // Order and bandwidths are read after the second Factor, so they must match the matrix
      // factored last.
      Assert.Equal( new[] { N, N, KL, KU }, new[] { db.Rows, db.Cols, db.LowerBandwidth, db.UpperBandwidth } );
      // These flags are checked after refactoring, so they must no longer reflect the singular
      // first matrix.
      Assert.True( db.IsGood && !db.IsSingular );
      // bn and Bn have zero imaginary parts, so D loses nothing and Verify's regenerated real Rhs
      // matches; matrix results are widened with Z.
      Verify( band, N, false, db.Solve( D( bn ).Col( 0 ) ), Z( db.Solve( D( Bn ) ) ), Z( db.Inverse() ), db.Determinant(),
        db.ConditionNumber(), db.ConditionNumber( NormType.OneNorm ), db.ConditionNumber( NormType.InfinityNorm ), Tol );

      var fb = new FloatBandFact( FB( ZeroCol( band ) ) ); fb.Factor( FB( band ) );
      Assert.Equal( new[] { N, N, KL, KU }, new[] { fb.Rows, fb.Cols, fb.LowerBandwidth, fb.UpperBandwidth } );
      Assert.True( fb.IsGood && !fb.IsSingular );
      // Single-precision results are checked against FTol instead of Tol.
      Verify( band, N, false, Z( fb.Solve( F( bn ).Col( 0 ) ) ), Z( fb.Solve( F( Bn ) ) ), Z( fb.Inverse() ), fb.Determinant(),
        fb.ConditionNumber(), fb.ConditionNumber( NormType.OneNorm ), fb.ConditionNumber( NormType.InfinityNorm ), FTol );

      var zb = new DoubleComplexBandFact( ZB( ZeroCol( zband ) ) ); zb.Factor( ZB( zband ) );
      Assert.Equal( new[] { N, N, KL, KU }, new[] { zb.Rows, zb.Cols, zb.LowerBandwidth, zb.UpperBandwidth } );
      Assert.True( zb.IsGood && !zb.IsSingular );
      // complex true makes Verify rebuild the same complex right-hand sides that zbn and ZBn hold.
      Verify( zband, N, true, zb.Solve( zbn.Col( 0 ) ), zb.Solve( ZBn ), zb.Inverse(), zb.Determinant(),
        zb.ConditionNumber(), zb.ConditionNumber( NormType.OneNorm ), zb.ConditionNumber( NormType.InfinityNorm ), Tol );

      var cb = new FloatComplexBandFact( CB( ZeroCol( zband ) ) ); cb.Factor( CB( zband ) );
      Assert.Equal( new[] { N, N, KL, KU }, new[] { cb.Rows, cb.Cols, cb.LowerBandwidth, cb.UpperBandwidth } );
      Assert.True( cb.IsGood && !cb.IsSingular );
      Verify( zband, N, true, cb.Solve( C( zbn ).Col( 0 ) ), Z( cb.Solve( C( ZBn ) ) ), Z( cb.Inverse() ), cb.Determinant(),
        cb.ConditionNumber(), cb.ConditionNumber( NormType.OneNorm ), cb.ConditionNumber( NormType.InfinityNorm ), FTol );

      var dt = new DoubleTriDiagFact( DT( ZeroCol( tri ) ) ); dt.Factor( DT( tri ) );
      // A tridiagonal factorization is compared on its order only, matching the order-only
      // constructor of its matrix.
      Assert.Equal( new[] { T, T }, new[] { dt.Rows, dt.Cols } );
      Assert.True( dt.IsGood && !dt.IsSingular );
      Verify( tri, T, false, dt.Solve( D( bt ).Col( 0 ) ), Z( dt.Solve( D( Bt ) ) ), Z( dt.Inverse() ), dt.Determinant(),
        dt.ConditionNumber(), dt.ConditionNumber( NormType.OneNorm ), dt.ConditionNumber( NormType.InfinityNorm ), Tol );

      var ft = new FloatTriDiagFact( FT( ZeroCol( tri ) ) ); ft.Factor( FT( tri ) );
      Assert.Equal( new[] { T, T }, new[] { ft.Rows, ft.Cols } );
      Assert.True( ft.IsGood && !ft.IsSingular );
      Verify( tri, T, false, Z( ft.Solve( F( bt ).Col( 0 ) ) ), Z( ft.Solve( F( Bt ) ) ), Z( ft.Inverse() ), ft.Determinant(),
        ft.ConditionNumber(), ft.ConditionNumber( NormType.OneNorm ), ft.ConditionNumber( NormType.InfinityNorm ), FTol );

      var zt = new DoubleComplexTriDiagFact( ZT( ZeroCol( ztri ) ) ); zt.Factor( ZT( ztri ) );
      Assert.Equal( new[] { T, T }, new[] { zt.Rows, zt.Cols } );
      Assert.True( zt.IsGood && !zt.IsSingular );
      Verify( ztri, T, true, zt.Solve( zbt.Col( 0 ) ), zt.Solve( ZBt ), zt.Inverse(), zt.Determinant(),
        zt.ConditionNumber(), zt.ConditionNumber( NormType.OneNorm ), zt.ConditionNumber( NormType.InfinityNorm ), Tol );

      var ct = new FloatComplexTriDiagFact( CT( ZeroCol( ztri ) ) ); ct.Factor( CT( ztri ) );
      Assert.Equal( new[] { T, T }, new[] { ct.Rows, ct.Cols } );
      Assert.True( ct.IsGood && !ct.IsSingular );
      Verify( ztri, T, true, ct.Solve( C( zbt ).Col( 0 ) ), Z( ct.Solve( C( ZBt ) ) ), Z( ct.Inverse() ), ct.Determinant(),
        ct.ConditionNumber(), ct.ConditionNumber( NormType.OneNorm ), ct.ConditionNumber( NormType.InfinityNorm ), FTol );
    }

    /// <summary>
    /// Requires an exactly zero determinant in both parts and a zero condition value, then requires
    /// each refused call to throw SingularMatrixException.
    /// </summary>
    private static void Singular( bool isSingular, bool isGood, DoubleComplex det, double cond, params Action[] refused )
    {
      Assert.True( isSingular );
      Assert.False( isGood );
      Assert.Equal( 0.0, det.Real );
      Assert.Equal( 0.0, det.Imag );
      Assert.Equal( 0.0, cond );
      foreach ( Action a in refused ) Assert.Throws<SingularMatrixException>( a );
    }

    [Fact]
    public void Singular_matrices_are_reported_and_not_solved_or_inverted()
    {
      var band = ZeroCol( Entries( BandRe, BandIm, true ) );
      var tri = ZeroCol( Entries( TriRe, TriIm, true ) );
      // bn and bt are complex; D and F narrow them for the real types, and the solves must throw
      // before using them.
      DoubleComplexMatrix bn = Rhs( N, 2, true ), bt = Rhs( T, 2, true );
      var db = new DoubleBandFact( DB( band ) );
      // The matrix and single-column Solve overloads are both tried, along with Inverse.
      Singular( db.IsSingular, db.IsGood, db.Determinant(), db.ConditionNumber(), () => db.Solve( D( bn ) ), () => db.Solve( D( bn ).Col( 0 ) ), () => db.Inverse() );
      var fb = new FloatBandFact( FB( band ) );
      Singular( fb.IsSingular, fb.IsGood, fb.Determinant(), fb.ConditionNumber(), () => fb.Solve( F( bn ) ), () => fb.Solve( F( bn ).Col( 0 ) ), () => fb.Inverse() );
      var zb = new DoubleComplexBandFact( ZB( band ) );
      Singular( zb.IsSingular, zb.IsGood, zb.Determinant(), zb.ConditionNumber(), () => zb.Solve( bn ), () => zb.Solve( bn.Col( 0 ) ), () => zb.Inverse() );
      var cb = new FloatComplexBandFact( CB( band ) );
      Singular( cb.IsSingular, cb.IsGood, cb.Determinant(), cb.ConditionNumber(), () => cb.Solve( C( bn ) ), () => cb.Solve( C( bn ).Col( 0 ) ), () => cb.Inverse() );
      var dt = new DoubleTriDiagFact( DT( tri ) );
      Singular( dt.IsSingular, dt.IsGood, dt.Determinant(), dt.ConditionNumber(), () => dt.Solve( D( bt ) ), () => dt.Solve( D( bt ).Col( 0 ) ), () => dt.Inverse() );
      var ft = new FloatTriDiagFact( FT( tri ) );
      Singular( ft.IsSingular, ft.IsGood, ft.Determinant(), ft.ConditionNumber(), () => ft.Solve( F( bt ) ), () => ft.Solve( F( bt ).Col( 0 ) ), () => ft.Inverse() );
      var zt = new DoubleComplexTriDiagFact( ZT( tri ) );
      Singular( zt.IsSingular, zt.IsGood, zt.Determinant(), zt.ConditionNumber(), () => zt.Solve( bt ), () => zt.Solve( bt.Col( 0 ) ), () => zt.Inverse() );
      var ct = new FloatComplexTriDiagFact( CT( tri ) );
      Singular( ct.IsSingular, ct.IsGood, ct.Determinant(), ct.ConditionNumber(), () => ct.Solve( C( bt ) ), () => ct.Solve( C( bt ).Col( 0 ) ), () => ct.Inverse() );
    }

    [Fact]
    public void Non_square_matrices_and_right_hand_sides_of_the_wrong_length_are_refused()
    {
      // A non-square matrix must be refused by the constructor itself, before any factoring.
      Assert.Throws<MatrixNotSquareException>( () => new DoubleBandFact( new DoubleBandMatrix( N, N + 1, KL, KU ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FloatBandFact( new FloatBandMatrix( N, N + 1, KL, KU ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new DoubleComplexBandFact( new DoubleComplexBandMatrix( N, N + 1, KL, KU ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FloatComplexBandFact( new FloatComplexBandMatrix( N, N + 1, KL, KU ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new DoubleTriDiagFact( new DoubleTriDiagMatrix( T, T + 1 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FloatTriDiagFact( new FloatTriDiagMatrix( T, T + 1 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new DoubleComplexTriDiagFact( new DoubleComplexTriDiagMatrix( T, T + 1 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FloatComplexTriDiagFact( new FloatComplexTriDiagMatrix( T, T + 1 ) ) );

      var band = Entries( BandRe, BandIm, true );
      var tri = Entries( TriRe, TriIm, true );
      // These right-hand sides have one row too many in the band case and one too few in the
      // tridiagonal case, so both directions of mismatch are covered while the factored matrices
      // themselves are good.
      DoubleComplexMatrix bn = Rhs( N + 1, 2, true ), bt = Rhs( T - 1, 2, true );
      var db = new DoubleBandFact( DB( band ) );
      var fb = new FloatBandFact( FB( band ) );
      var zb = new DoubleComplexBandFact( ZB( band ) );
      var cb = new FloatComplexBandFact( CB( band ) );
      var dt = new DoubleTriDiagFact( DT( tri ) );
      var ft = new FloatTriDiagFact( FT( tri ) );
      var zt = new DoubleComplexTriDiagFact( ZT( tri ) );
      var ct = new FloatComplexTriDiagFact( CT( tri ) );
      foreach ( Action a in new Action[] {
        () => db.Solve( D( bn ) ), () => db.Solve( D( bn ).Col( 0 ) ), () => fb.Solve( F( bn ) ), () => fb.Solve( F( bn ).Col( 0 ) ),
        () => zb.Solve( bn ), () => zb.Solve( bn.Col( 0 ) ), () => cb.Solve( C( bn ) ), () => cb.Solve( C( bn ).Col( 0 ) ),
        () => dt.Solve( D( bt ) ), () => dt.Solve( D( bt ).Col( 0 ) ), () => ft.Solve( F( bt ) ), () => ft.Solve( F( bt ).Col( 0 ) ),
        () => zt.Solve( bt ), () => zt.Solve( bt.Col( 0 ) ), () => ct.Solve( C( bt ) ), () => ct.Solve( C( bt ).Col( 0 ) ) } )
        Assert.Throws<MismatchedSizeException>( a );
    }

    /// <summary>Factors without the norms, as the library's own callers can (Factor( A, false ) is internal).</summary>
    private static T WithoutEstimate<T>( T fact, object A )
    {
      // Inside this method T is the type parameter, which hides the class constant for the
      // tridiagonal order. The non-public Factor is looked up on the static type T; because A is
      // typed object, new[] makes an object[] with false boxed as the second argument. The same
      // object is returned, now factored.
      typeof( T ).GetMethod( "Factor", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( fact, new[] { A, false } );
      return fact;
    }

    [Fact]
    public void Condition_number_needs_the_estimate_and_a_valid_norm()
    {
      var band = Entries( BandRe, BandIm, true );
      var tri = Entries( TriRe, TriIm, true );
      // A NormType value outside the two the tests use, which ConditionNumber must reject.
      var bad = (NormType)2;
      var db = new DoubleBandFact( DB( band ) );
      var fb = new FloatBandFact( FB( band ) );
      var zb = new DoubleComplexBandFact( ZB( band ) );
      var cb = new FloatComplexBandFact( CB( band ) );
      var dt = new DoubleTriDiagFact( DT( tri ) );
      var ft = new FloatTriDiagFact( FT( tri ) );
      var zt = new DoubleComplexTriDiagFact( ZT( tri ) );
      var ct = new FloatComplexTriDiagFact( CT( tri ) );
      // The bad norm is tried while the estimates still exist, so the InvalidArgumentException
      // must come from the norm check and not from a missing estimate.
      foreach ( Action a in new Action[] {
        () => db.ConditionNumber( bad ), () => fb.ConditionNumber( bad ), () => zb.ConditionNumber( bad ), () => cb.ConditionNumber( bad ),
        () => dt.ConditionNumber( bad ), () => ft.ConditionNumber( bad ), () => zt.ConditionNumber( bad ), () => ct.ConditionNumber( bad ) } )
        Assert.Throws<InvalidArgumentException>( a );

      // After these refactorings both valid norms must throw, so estimates from the constructor's
      // factorization must not carry over.
      WithoutEstimate( db, DB( band ) ); WithoutEstimate( fb, FB( band ) ); WithoutEstimate( zb, ZB( band ) ); WithoutEstimate( cb, CB( band ) );
      WithoutEstimate( dt, DT( tri ) ); WithoutEstimate( ft, FT( tri ) ); WithoutEstimate( zt, ZT( tri ) ); WithoutEstimate( ct, CT( tri ) );
      foreach ( NormType norm in new[] { NormType.OneNorm, NormType.InfinityNorm } )
        foreach ( Action a in new Action[] {
          () => db.ConditionNumber( norm ), () => fb.ConditionNumber( norm ), () => zb.ConditionNumber( norm ), () => cb.ConditionNumber( norm ),
          () => dt.ConditionNumber( norm ), () => ft.ConditionNumber( norm ), () => zt.ConditionNumber( norm ), () => ct.ConditionNumber( norm ) } )
          Assert.Throws<NMathException>( a );
    }

    /// <summary>
    /// The restored object and the clone must give what the original gave; the original is then
    /// factored again, which must not reach the clone.
    /// </summary>
    private static void Same<TF>( TF fact, Action<TF> refactor, Func<TF, DoubleComplexVector> solve, Func<TF, DoubleComplex> det,
      Func<TF, NormType, double> cond ) where TF : ICloneable
    {
      // restored and clone are both made from the first factorization, before refactor runs.
      TF restored = Check.Roundtrip( fact ), clone = (TF)fact.Clone();
      DoubleComplexVector x = solve( fact );
      DoubleComplex d = det( fact );
      double rc1 = cond( fact, NormType.OneNorm ), rcInf = cond( fact, NormType.InfinityNorm );
      refactor( fact );
      // Requiring the determinant to change shows that refactor really altered fact; without it,
      // the comparisons below could pass even if the copies shared its state.
      Assert.NotEqual( d, det( fact ) );
      foreach ( TF f in new[] { restored, clone } )
      {
        // With tol 0 the copies must reproduce the first results exactly, not merely to rounding.
        Check.Close( x, solve( f ), 0 );
        Check.Close( d, det( f ), 0 );
        Check.Close( rc1, cond( f, NormType.OneNorm ), 0 );
        Check.Close( rcInf, cond( f, NormType.InfinityNorm ), 0 );
      }
    }

    [Fact]
    public void Saved_restored_and_cloned_factorizations_give_the_same_results()
    {
      var band = Entries( BandRe, BandIm, true );
      var tri = Entries( TriRe, TriIm, true );
      // bn and bt serve the double complex cases; the other cases build their right-hand sides
      // inside their solve delegates, real ones with imaginary parts dropped.
      DoubleComplexVector bn = Rhs( N, 1, true ).Col( 0 ), bt = Rhs( T, 1, true ).Col( 0 );
      // Other adds 10 on the diagonal, so entry (0, 0) of the band goes from -1 to 9.
      Same( new DoubleBandFact( DB( band ) ), f => f.Factor( DB( Other( band ) ) ), f => f.Solve( D( Rhs( N, 1, false ) ).Col( 0 ) ), f => f.Determinant(), ( f, n ) => f.ConditionNumber( n ) );
      Same( new FloatBandFact( FB( band ) ), f => f.Factor( FB( Other( band ) ) ), f => Z( f.Solve( F( Rhs( N, 1, false ) ).Col( 0 ) ) ), f => f.Determinant(), ( f, n ) => f.ConditionNumber( n ) );
      Same( new DoubleComplexBandFact( ZB( band ) ), f => f.Factor( ZB( Other( band ) ) ), f => f.Solve( bn ), f => f.Determinant(), ( f, n ) => f.ConditionNumber( n ) );
      Same( new FloatComplexBandFact( CB( band ) ), f => f.Factor( CB( Other( band ) ) ), f => f.Solve( C( Rhs( N, 1, true ) ).Col( 0 ) ), f => f.Determinant(), ( f, n ) => f.ConditionNumber( n ) );
      Same( new DoubleTriDiagFact( DT( tri ) ), f => f.Factor( DT( Other( tri ) ) ), f => f.Solve( D( Rhs( T, 1, false ) ).Col( 0 ) ), f => f.Determinant(), ( f, n ) => f.ConditionNumber( n ) );
      Same( new FloatTriDiagFact( FT( tri ) ), f => f.Factor( FT( Other( tri ) ) ), f => Z( f.Solve( F( Rhs( T, 1, false ) ).Col( 0 ) ) ), f => f.Determinant(), ( f, n ) => f.ConditionNumber( n ) );
      Same( new DoubleComplexTriDiagFact( ZT( tri ) ), f => f.Factor( ZT( Other( tri ) ) ), f => f.Solve( bt ), f => f.Determinant(), ( f, n ) => f.ConditionNumber( n ) );
      Same( new FloatComplexTriDiagFact( CT( tri ) ), f => f.Factor( CT( Other( tri ) ) ), f => f.Solve( C( Rhs( T, 1, true ) ).Col( 0 ) ), f => f.Determinant(), ( f, n ) => f.ConditionNumber( n ) );
    }
  }
}
