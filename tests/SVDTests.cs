/*
 * Builds small tall, square and wide matrices from double arrays in four precisions. It decomposes
 * or solves them with the SVD servers, the SVD least-squares solvers and the complex Cholesky
 * least-squares solver. Every result is lifted to DoubleComplexMatrix or DoubleComplexVector, so
 * one set of checks serves all precisions. The checks are identities, not stored answers: U·S·V^H
 * rebuilds A, U and V have orthonormal columns, and least-squares residuals are orthogonal to the
 * columns of A. Rank truncation, wrong-length right-hand sides, and Check.Roundtrip and Clone
 * copies are covered too.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;

namespace Tests
{
  /// <summary>
  /// Job 14 and the SVD and Cholesky half of job 15: singular value decompositions, their
  /// servers, and the SVD and Cholesky least-squares solvers. Every precision is checked through
  /// a DoubleComplexMatrix copy of what it computed.
  /// </summary>
  [Collection( Installed.Name )]
  public class SVDTests
  {
    // Tall 4x3, square 3x3 and wide 3x4 inputs; the complex ones add i times Im, whose third
    // column is the sum of the first two (so that RankTwo below keeps rank 2).
    static readonly double[][,] Shapes =
    {
      new double[,] { { 1, 2, 0 }, { 0, 1, 3 }, { 2, 0, 1 }, { 1, 1, 1 } },
      new double[,] { { 4, 1, 0 }, { 1, 3, 1 }, { 2, 0, 5 } },
      new double[,] { { 1, 0, 2, 1 }, { 2, 1, 0, 1 }, { 0, 3, 1, 1 } },
    };

    /// <summary>
    /// Column 2 is doubled and column 3 negated, so row i gives i+1, i+1, 2(i+1), -(i+1); for i = 1
    /// that is 2, 2, 4, -2, which makes the imaginary third column the sum of the first two.
    /// </summary>
    static double Im( int i, int j ) { return ( i + 1 ) * ( j == 2 ? 2 : 1 ) * ( j == 3 ? -1 : 1 ); }

    /// <summary>
    /// D, F, Z and C copy an array into the four matrix types. F and C round to float, and the
    /// float results get the looser 1e-4 tolerance. Z and C take their imaginary parts from Im.
    /// </summary>
    static DoubleMatrix D( double[,] a ) { var m = new DoubleMatrix( a.GetLength( 0 ), a.GetLength( 1 ) ); for ( int i = 0; i < m.Rows; ++i ) for ( int j = 0; j < m.Cols; ++j ) m[i, j] = a[i, j]; return m; }
    static FloatMatrix F( double[,] a ) { var m = new FloatMatrix( a.GetLength( 0 ), a.GetLength( 1 ) ); for ( int i = 0; i < m.Rows; ++i ) for ( int j = 0; j < m.Cols; ++j ) m[i, j] = (float)a[i, j]; return m; }
    static DoubleComplexMatrix Z( double[,] a ) { var m = new DoubleComplexMatrix( a.GetLength( 0 ), a.GetLength( 1 ) ); for ( int i = 0; i < m.Rows; ++i ) for ( int j = 0; j < m.Cols; ++j ) m[i, j] = new DoubleComplex( a[i, j], Im( i, j ) ); return m; }
    static FloatComplexMatrix C( double[,] a ) { var m = new FloatComplexMatrix( a.GetLength( 0 ), a.GetLength( 1 ) ); for ( int i = 0; i < m.Rows; ++i ) for ( int j = 0; j < m.Cols; ++j ) m[i, j] = new FloatComplex( (float)a[i, j], (float)Im( i, j ) ); return m; }

    /// <summary>
    /// The Up overloads copy element by element through implicit widening, so results of any
    /// precision can be compared by the same DoubleComplex checks.
    /// </summary>
    static DoubleComplexMatrix Up( DoubleMatrix a ) { var m = new DoubleComplexMatrix( a.Rows, a.Cols ); for ( int i = 0; i < m.Rows; ++i ) for ( int j = 0; j < m.Cols; ++j ) m[i, j] = a[i, j]; return m; }
    static DoubleComplexMatrix Up( FloatMatrix a ) { var m = new DoubleComplexMatrix( a.Rows, a.Cols ); for ( int i = 0; i < m.Rows; ++i ) for ( int j = 0; j < m.Cols; ++j ) m[i, j] = a[i, j]; return m; }
    static DoubleComplexMatrix Up( FloatComplexMatrix a ) { var m = new DoubleComplexMatrix( a.Rows, a.Cols ); for ( int i = 0; i < m.Rows; ++i ) for ( int j = 0; j < m.Cols; ++j ) m[i, j] = a[i, j]; return m; }
    static DoubleVector Up( FloatVector v ) { return v; }

    /// <summary>What one decomposition gave, in double complex.</summary>
    class Svd { public DoubleComplexMatrix A, U, V; public DoubleVector S; public int Rank; public double Tol; }

    /// <summary>Each precision decomposes the same input through its server with these settings.</summary>
    static Svd[] AllPrecisions( double[,] a, bool left, bool right, bool full )
    {
      // Each server gets the same three flags and its own freshly built input, so the four
      // decompositions differ only in arithmetic.
      var d = new DoubleSVDecompServer { ComputeLeftVectors = left, ComputeRightVectors = right, ComputeFull = full }.GetDecomp( D( a ) );
      var f = new FloatSVDecompServer { ComputeLeftVectors = left, ComputeRightVectors = right, ComputeFull = full }.GetDecomp( F( a ) );
      var z = new DoubleComplexSVDecompServer { ComputeLeftVectors = left, ComputeRightVectors = right, ComputeFull = full }.GetDecomp( Z( a ) );
      var c = new FloatComplexSVDecompServer { ComputeLeftVectors = left, ComputeRightVectors = right, ComputeFull = full }.GetDecomp( C( a ) );
      // Any failed decomposition stops the check here, before its vectors or values are used.
      Assert.False( d.Fail || f.Fail || z.Fail || c.Fail );
      // A is lifted from the matrix that was actually decomposed, after float rounding, so
      // reconstruction is measured against what each server saw; Tol is 1e-10 for double types and
      // 1e-4 for float types.
      return new[]
      {
        new Svd { A = Up( D( a ) ), U = Up( d.LeftVectors ), V = Up( d.RightVectors ), S = d.SingularValues, Rank = d.Rank, Tol = 1e-10 },
        new Svd { A = Up( F( a ) ), U = Up( f.LeftVectors ), V = Up( f.RightVectors ), S = Up( f.SingularValues ), Rank = f.Rank, Tol = 1e-4 },
        new Svd { A = Z( a ), U = z.LeftVectors, V = z.RightVectors, S = z.SingularValues, Rank = z.Rank, Tol = 1e-10 },
        new Svd { A = Up( C( a ) ), U = Up( c.LeftVectors ), V = Up( c.RightVectors ), S = Up( c.SingularValues ), Rank = c.Rank, Tol = 1e-4 },
      };
    }

    /// <summary>The columns of Q are orthonormal.</summary>
    static void Orthonormal( DoubleComplexMatrix Q, double tol )
    {
      // Q^H Q must be the identity of size Q.Cols; only the columns are constrained, so a tall Q
      // with fewer columns than rows passes.
      Check.Close( Identity( Q.Cols ), NMathFunctions.ConjTransposeProduct( Q, Q ), tol );
    }

    static DoubleComplexMatrix Identity( int n )
    {
      var I = new DoubleComplexMatrix( n, n );
      for ( int i = 0; i < n; ++i ) I[i, i] = 1;
      return I;
    }

    /// <summary>Singular values: descending, and s_i^2 are the eigenvalues of A^H A.</summary>
    static void SingularValues( Svd s )
    {
      // The loop starts at 1, so it checks order and that every value after the first is positive;
      // the first value then follows from being at least the second.
      int n = Math.Min( s.A.Rows, s.A.Cols );
      Assert.Equal( n, s.S.Length );
      for ( int i = 1; i < n; ++i ) Assert.True( s.S[i - 1] >= s.S[i] && s.S[i] > 0 );
      // A^H A - s_i^2 I is singular for each i: its smallest singular value is ~0, and sum of
      // s_i^2 is the trace of A^H A.
      DoubleComplexMatrix AHA = NMathFunctions.ConjTransposeProduct( s.A, s.A );
      // The trace of A^H A is the squared Frobenius norm. For the real 3x3 shape it is
      // 16+1+0+1+9+1+4+0+25 = 57, so the squared singular values must sum to 57.
      double trace = 0, sum = 0;
      for ( int i = 0; i < AHA.Rows; ++i ) trace += AHA[i, i].Real;
      for ( int i = 0; i < n; ++i ) sum += s.S[i] * s.S[i];
      Check.Close( trace, sum, s.Tol );
      for ( int i = 0; i < n; ++i )
      {
        // Subtracting s_i^2 on the diagonal makes A^H A singular when s_i is correct, so the
        // smallest singular value of the shifted matrix must vanish.
        var shifted = new DoubleComplexMatrix( AHA.Rows, AHA.Cols );
        for ( int r = 0; r < AHA.Rows; ++r ) for ( int c = 0; c < AHA.Cols; ++c ) shifted[r, c] = AHA[r, c] - ( r == c ? s.S[i] * s.S[i] : 0 );
        var inner = new DoubleComplexSVDecomp( shifted );
        // The bound scales with the trace because eigenvalue errors grow with the size of the
        // entries; with Tol 1e-10 and trace 57 it is 5.7e-6.
        Assert.True( inner.SingularValues[inner.SingularValues.Length - 1] < 1e3 * s.Tol * Math.Max( 1, trace ) );
      }
    }

    [Fact]
    public void Decompositions_meet_U_S_VH_equals_A_in_every_precision_shape_and_setting()
    {
      foreach ( double[,] a in Shapes )
      {
        int m = a.GetLength( 0 ), n = a.GetLength( 1 ), k = Math.Min( m, n );
        // Both sides, reduced (divide and conquer) and full (divide and conquer).
        foreach ( bool full in new[] { false, true } )
          foreach ( Svd s in AllPrecisions( a, true, true, full ) )
          {
            SingularValues( s );
            // Full vectors give m left and n right columns; reduced vectors give k of each.
            Assert.Equal( full ? m : k, s.U.Cols );
            Assert.Equal( full ? n : k, s.V.Cols );
            Orthonormal( s.U, s.Tol );
            Orthonormal( s.V, s.Tol );
            // Only the first k columns of U are read and V is sliced to its first k, so the same
            // product works in full mode. For the wide 3x4 input, full V is 4x4 and the slice is
            // 4x3.
            var US = new DoubleComplexMatrix( m, k );
            for ( int j = 0; j < k; ++j ) for ( int i = 0; i < m; ++i ) US[i, j] = s.U[i, j] * s.S[j];
            Check.Close( s.A, NMathFunctions.Product( US, s.V[Slice.All, new Slice( 0, k )].ConjTranspose() ), s.Tol );
            // Every shape is expected to have full rank, so the reported rank must equal k.
            Assert.Equal( k, s.Rank );
          }
        // One side only (the standard routine, or divide and conquer with the other side dropped):
        // ||A^H u_i|| = s_i and ||A v_i|| = s_i.
        foreach ( bool full in new[] { false, true } )
        {
          // With left vectors only, V has zero columns, so each singular value is confirmed from U
          // alone.
          foreach ( Svd s in AllPrecisions( a, true, false, full ) )
          {
            SingularValues( s );
            Assert.Equal( 0, s.V.Cols );
            Assert.Equal( full ? m : k, s.U.Cols );
            Orthonormal( s.U, s.Tol );
            for ( int i = 0; i < k; ++i ) Check.Close( s.S[i], Norm( NMathFunctions.ConjTransposeProduct( s.A, s.U.Col( i ) ) ), s.Tol );
          }
          foreach ( Svd s in AllPrecisions( a, false, true, full ) )
          {
            SingularValues( s );
            Assert.Equal( 0, s.U.Cols );
            Assert.Equal( full ? n : k, s.V.Cols );
            Orthonormal( s.V, s.Tol );
            for ( int i = 0; i < k; ++i ) Check.Close( s.S[i], Norm( NMathFunctions.Product( s.A, s.V.Col( i ) ) ), s.Tol );
          }
        }
        // With values only, both vector sets come back empty; the full flag is not varied in this
        // case.
        foreach ( Svd s in AllPrecisions( a, false, false, false ) )
        {
          SingularValues( s );
          Assert.Equal( 0, s.U.Cols + s.V.Cols );
        }
      }
    }

    /// <summary>
    /// Euclidean norm, summing squared real and imaginary parts; an empty vector gives 0.
    /// </summary>
    static double Norm( DoubleComplexVector v )
    {
      double s = 0;
      for ( int i = 0; i < v.Length; ++i ) s += v[i].Real * v[i].Real + v[i].Imag * v[i].Imag;
      return Math.Sqrt( s );
    }

    // Rank 2, 4x3: the third column is the sum of the first two.
    static readonly double[,] RankTwo = { { 1, 2, 3 }, { 0, 1, 1 }, { 2, 0, 2 }, { 1, 1, 2 } };

    /// <summary>
    /// Tolerance sits between the near-zero third singular value of RankTwo and the other two, so
    /// all four servers report rank 2; the float servers use the looser 1e-3.
    /// </summary>
    [Fact]
    public void Tolerance_truncates_to_the_numerical_rank()
    {
      var d = new DoubleSVDecompServer { Tolerance = 1e-8 }.GetDecomp( D( RankTwo ) );
      var f = new FloatSVDecompServer { Tolerance = 1e-3f }.GetDecomp( F( RankTwo ) );
      var z = new DoubleComplexSVDecompServer { Tolerance = 1e-8 }.GetDecomp( Z( RankTwo ) );
      var c = new FloatComplexSVDecompServer { Tolerance = 1e-3f }.GetDecomp( C( RankTwo ) );
      Assert.Equal( new[] { 2, 2, 2, 2 }, new[] { d.Rank, f.Rank, z.Rank, c.Rank } );
      // Truncation also drops vectors: only two left and two right vectors remain, and the third
      // singular value reads as exactly 0.
      Assert.Equal( new[] { 2, 2 }, new[] { d.NumberLeftVectors, d.NumberRightVectors } );
      Assert.Equal( 0.0, d.SingularValue( 2 ) );

      // Explicit truncation of a full-rank decomposition at its middle singular value.
      var e = new DoubleSVDecomp( D( Shapes[0] ) );
      // Multiplying the middle value by 1.0001 puts the cut just above it, so it and the smallest
      // value are dropped, leaving one singular value with one left and one right vector.
      double middle = e.SingularValue( 1 );
      e.Truncate( middle * 1.0001 );
      Assert.Equal( 1, e.Rank );
      Assert.Equal( 1, e.LeftVectors.Cols );
      Assert.Equal( 1, e.RightVectors.Cols );
    }

    // Overdetermined: b is not in the range of A.
    static readonly double[] B = { 1, 2, 3, 4 };

    [Fact]
    public void Least_squares_solutions_meet_the_normal_equations()
    {
      // The tall 4x3 shape has full rank and B has one entry per row, so the system is
      // overdetermined with a unique least-squares solution.
      double[,] a = Shapes[0];
      var bd = new DoubleVector( B );
      var dls = new DoubleSVDLeastSq( D( a ) );
      var fls = new FloatSVDLeastSq( F( a ) );
      var zls = new DoubleComplexSVDLeastSq( Z( a ) );
      var cls = new FloatComplexSVDLeastSq( C( a ) );
      var chol = new DoubleComplexCholeskyLeastSq( Z( a ) );
      // IsGood must hold for all five solvers before any solve; rank is asserted for the four SVD
      // solvers.
      Assert.True( dls.IsGood && fls.IsGood && zls.IsGood && cls.IsGood && chol.IsGood );
      Assert.Equal( new[] { 3, 3, 3, 3 }, new[] { dls.Rank, fls.Rank, zls.Rank, cls.Rank } );

      // The complex right-hand sides add imaginary parts 1 - i, that is 1, 0, -1 and -2 down the
      // rows.
      var bz = new DoubleComplexVector( 4 ); var bc = new FloatComplexVector( 4 ); var bf = new FloatVector( 4 );
      for ( int i = 0; i < 4; ++i ) { bz[i] = new DoubleComplex( B[i], 1 - i ); bc[i] = new FloatComplex( (float)B[i], 1 - i ); bf[i] = (float)B[i]; }

      // The casts widen real and float results to DoubleComplexVector so NormalEquations serves
      // every solver; float results pass through DoubleVector first.
      NormalEquations( Up( D( a ) ), (DoubleComplexVector)bd, (DoubleComplexVector)dls.Solve( bd ), (DoubleComplexVector)dls.ResidualVector( bd ), dls.ResidualNormSqr( bd ), 1e-10 );
      NormalEquations( Up( F( a ) ), (DoubleComplexVector)(DoubleVector)bf, (DoubleComplexVector)(DoubleVector)fls.Solve( bf ), (DoubleComplexVector)(DoubleVector)fls.ResidualVector( bf ), fls.ResidualNormSqr( bf ), 1e-4 );
      NormalEquations( Z( a ), bz, zls.Solve( bz ), zls.ResidualVector( bz ), zls.ResidualNormSqr( bz ), 1e-10 );
      NormalEquations( Up( C( a ) ), bc, cls.Solve( bc ), cls.ResidualVector( bc ), cls.ResidualNormSqr( bc ), 1e-4 );
      NormalEquations( Z( a ), bz, chol.Solve( bz ), chol.ResidualVector( bz ), chol.ResidualNormSqr( bz ), 1e-10 );
    }

    /// <summary>A^H (A x - b) = 0, the residual is A x - b, and its squared norm.</summary>
    static void NormalEquations( DoubleComplexMatrix A, DoubleComplexVector b, DoubleComplexVector x, DoubleComplexVector r, double rr, double tol )
    {
      // The reported residual must equal A x - b as recomputed here, which also fixes its sign.
      DoubleComplexVector expected = NMathFunctions.Product( A, x ) - b;
      Check.Close( expected, r, tol );
      // A^H r = 0 says the residual is orthogonal to every column of A, the condition for x to
      // minimize the residual; the products get ten times the tolerance.
      Check.Close( new DoubleComplexVector( A.Cols ), NMathFunctions.ConjTransposeProduct( A, r ), tol * 10 );
      Check.Close( Norm( expected ) * Norm( expected ), rr, tol * 10 );
    }

    [Fact]
    public void Least_squares_solve_truncated_rank_deficient_systems_and_refuse_wrong_lengths()
    {
      // A tolerance passed to each solver truncates RankTwo to rank 2, as it does for the servers.
      var dls = new DoubleSVDLeastSq( D( RankTwo ), 1e-8 );
      var fls = new FloatSVDLeastSq( F( RankTwo ), 1e-3f );
      var zrd = new DoubleComplexSVDLeastSq( Z( RankTwo ), 1e-8 );
      var crd = new FloatComplexSVDLeastSq( C( RankTwo ), 1e-3f );
      Assert.Equal( new[] { 2, 2, 2, 2 }, new[] { dls.Rank, fls.Rank, zrd.Rank, crd.Rank } );

      // Only the nonzero singular values are inverted: x meets the normal equations and has no
      // part along the null vector (1, 1, -1), so it is the minimum-norm solution.
      var bd = new DoubleVector( B ); var bf = new FloatVector( 4 ); var bz = new DoubleComplexVector( 4 ); var bc = new FloatComplexVector( 4 );
      for ( int i = 0; i < 4; ++i ) { bf[i] = (float)B[i]; bz[i] = new DoubleComplex( B[i], 1 - i ); bc[i] = new FloatComplex( (float)B[i], 1 - i ); }
      DoubleComplexVector xd = (DoubleVector)dls.Solve( bd ), xf = (DoubleVector)fls.Solve( bf ), xz = zrd.Solve( bz ), xc = crd.Solve( bc );
      NormalEquations( Up( D( RankTwo ) ), bd, xd, (DoubleVector)dls.ResidualVector( bd ), dls.ResidualNormSqr( bd ), 1e-10 );
      NormalEquations( Up( F( RankTwo ) ), (DoubleVector)bf, xf, (DoubleVector)fls.ResidualVector( bf ), fls.ResidualNormSqr( bf ), 1e-4 );
      NormalEquations( Z( RankTwo ), bz, xz, zrd.ResidualVector( bz ), zrd.ResidualNormSqr( bz ), 1e-10 );
      NormalEquations( Up( C( RankTwo ) ), bc, xc, crd.ResidualVector( bc ), crd.ResidualNormSqr( bc ), 1e-4 );
      // x[0] + x[1] - x[2] is the product of x with the real null vector (1, 1, -1); it must be
      // zero for each precision, judged at the float-sized 1e-4.
      foreach ( DoubleComplexVector x in new[] { xd, xf, xz, xc } )
        Check.Close( 0.0, x[0] + x[1] - x[2], 1e-4 );
      // Each solver has four rows, so a length-3 right-hand side must raise
      // MismatchedSizeException in every precision.
      var zls = new DoubleComplexSVDLeastSq( Z( Shapes[0] ) );
      var cls = new FloatComplexSVDLeastSq( C( Shapes[0] ) );
      Assert.Throws<MismatchedSizeException>( () => new DoubleSVDLeastSq( D( Shapes[0] ) ).Solve( new DoubleVector( 3 ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatSVDLeastSq( F( Shapes[0] ) ).Solve( new FloatVector( 3 ) ) );
      Assert.Throws<MismatchedSizeException>( () => zls.Solve( new DoubleComplexVector( 3 ) ) );
      Assert.Throws<MismatchedSizeException>( () => cls.Solve( new FloatComplexVector( 3 ) ) );

      // The normal equations of a rank-deficient A are singular: Cholesky fails and Solve refuses.
      var chol = new DoubleComplexCholeskyLeastSq( Up( D( RankTwo ) ) );
      Assert.False( chol.IsGood );
      // ThrowsAny accepts NMathException or any type derived from it.
      Assert.ThrowsAny<NMathException>( () => chol.Solve( new DoubleComplexVector( 4 ) ) );
      // A good Cholesky solver also rejects a length-3 right-hand side for four rows.
      Assert.Throws<MismatchedSizeException>( () => new DoubleComplexCholeskyLeastSq( Z( Shapes[0] ) ).Solve( new DoubleComplexVector( 3 ) ) );
    }

    [Fact]
    public void Saved_and_cloned_decompositions_give_the_same_results()
    {
      // The wide 3x4 shape is decomposed once per precision, and each result is compared with a
      // Check.Roundtrip copy and a Clone.
      var d = new DoubleSVDecomp( D( Shapes[2] ) );
      var f = new FloatSVDecomp( F( Shapes[2] ) );
      var z = new DoubleComplexSVDecomp( Z( Shapes[2] ) );
      var c = new FloatComplexSVDecomp( C( Shapes[2] ) );
      foreach ( DoubleSVDecomp e in new[] { Check.Roundtrip( d ), (DoubleSVDecomp)d.Clone() } )
      {
        Check.Close( d.SingularValues, e.SingularValues );
        Check.Close( d.LeftVectors, e.LeftVectors );
        Check.Close( d.RightVectors, e.RightVectors );
      }
      // The remaining precisions compare singular values and one set of vectors each: right
      // vectors, lifted by Up, for the float types, and left vectors for double complex.
      foreach ( FloatSVDecomp e in new[] { Check.Roundtrip( f ), (FloatSVDecomp)f.Clone() } )
      {
        Check.Close( f.SingularValues, e.SingularValues );
        Check.Close( Up( f.RightVectors ), Up( e.RightVectors ) );
      }
      foreach ( DoubleComplexSVDecomp e in new[] { Check.Roundtrip( z ), (DoubleComplexSVDecomp)z.Clone() } )
      {
        Check.Close( z.SingularValues, e.SingularValues );
        Check.Close( z.LeftVectors, e.LeftVectors );
      }
      foreach ( FloatComplexSVDecomp e in new[] { Check.Roundtrip( c ), (FloatComplexSVDecomp)c.Clone() } )
      {
        Check.Close( c.SingularValues, e.SingularValues );
        Check.Close( Up( c.RightVectors ), Up( e.RightVectors ) );
      }

      // ComputeLeftVectors is not set here, so the assertion also expects its value, true, to
      // survive copying along with the two properties that are set.
      var server = new DoubleComplexSVDecompServer { ComputeFull = true, Tolerance = 0.5 };
      foreach ( DoubleComplexSVDecompServer s in new[] { Check.Roundtrip( server ), (DoubleComplexSVDecompServer)server.Clone() } )
        Assert.True( s.ComputeFull && s.Tolerance == 0.5 && s.ComputeLeftVectors );

      var bz = new DoubleComplexVector( new DoubleComplex( 1, 0 ), new DoubleComplex( 2, 1 ), new DoubleComplex( 0, 3 ), new DoubleComplex( 1, 1 ) );
      var zls = new DoubleComplexSVDLeastSq( Z( Shapes[0] ) );
      var chol = new DoubleComplexCholeskyLeastSq( Z( Shapes[0] ) );
      var dls = new DoubleSVDLeastSq( D( Shapes[0] ) );
      var cls = new FloatComplexSVDLeastSq( C( Shapes[0] ) );
      var fls = new FloatSVDLeastSq( F( Shapes[0] ) );
      var bf = new FloatVector( 1, 2, 3, 4 );
      var bc = new FloatComplexVector( new FloatComplex( 1, 0 ), new FloatComplex( 2, 1 ), new FloatComplex( 0, 3 ), new FloatComplex( 1, 1 ) );
      // Each solver must give the same solution from its Check.Roundtrip copy and from its Clone
      // as from itself.
      Check.Close( zls.Solve( bz ), Check.Roundtrip( zls ).Solve( bz ) );
      Check.Close( zls.Solve( bz ), ( (DoubleComplexSVDLeastSq)zls.Clone() ).Solve( bz ) );
      Check.Close( chol.Solve( bz ), Check.Roundtrip( chol ).Solve( bz ) );
      Check.Close( chol.Solve( bz ), ( (DoubleComplexCholeskyLeastSq)chol.Clone() ).Solve( bz ) );
      Check.Close( dls.Solve( new DoubleVector( B ) ), Check.Roundtrip( dls ).Solve( new DoubleVector( B ) ) );
      Check.Close( dls.Solve( new DoubleVector( B ) ), ( (DoubleSVDLeastSq)dls.Clone() ).Solve( new DoubleVector( B ) ) );
      Check.Close( fls.Solve( bf ), Check.Roundtrip( fls ).Solve( bf ) );
      Check.Close( fls.Solve( bf ), ( (FloatSVDLeastSq)fls.Clone() ).Solve( bf ) );
      Check.Close( cls.Solve( bc ), Check.Roundtrip( cls ).Solve( bc ) );
      Check.Close( cls.Solve( bc ), ( (FloatComplexSVDLeastSq)cls.Clone() ).Solve( bc ) );
    }
  }
}
