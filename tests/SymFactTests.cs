/*
 * Builds symmetric, Hermitian and positive definite test matrices as DoubleComplex arrays and
 * converts them into the real, float, double complex and float complex matrix types. Eight
 * symmetric and Hermitian factorization classes then factor them. Results are widened where needed
 * and compared with values computed directly from the arrays: A·x, A·X, inverse·A, a determinant
 * by cofactor expansion, and the reciprocal condition number from one-norms. Singular and not
 * positive definite inputs, wrong-length right-hand sides, and Check.Roundtrip and Clone copies go
 * through the same factorization calls.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;

namespace Tests
{
  /// <summary>
  /// Jobs 9 and 10: the symmetric/Hermitian indefinite (Bunch-Kaufman) and positive definite
  /// (Cholesky) dense factorizations, each checked against the identities its members must meet.
  /// </summary>
  [Collection( Installed.Name )]
  public class SymFactTests
  {
    /// <summary>
    /// A short constructor, so the matrix literals can mix complex entries with implicitly
    /// converted real ones.
    /// </summary>
    static DoubleComplex Z( double re, double im ) { return new DoubleComplex( re, im ); }

    // Indefinite, factored with pivots [-1,-1,-1,-1,5]: one 1x1 block and two 2x2 blocks whose
    // pivot entries are all equal. The Hermitian one has complex entries inside the 2x2 blocks.
    static readonly DoubleComplex[,] Sym = {
      { 0, 1, 0, 5, 1 }, { 1, 0, 2, 0, 0 }, { 0, 2, 0, 1, 0 }, { 5, 0, 1, 0, 2 }, { 1, 0, 0, 2, 9 } };
    /// <summary>
    /// Each off-diagonal pair is conjugate, for example 5i at (0, 3) and -5i at (3, 0), and the
    /// diagonal is real, so the array is Hermitian.
    /// </summary>
    static readonly DoubleComplex[,] Herm = {
      { 0, 1, 0, Z( 0, 5 ), 1 }, { 1, 0, Z( 2, 1 ), 0, 0 }, { 0, Z( 2, -1 ), 0, 1, 0 },
      { Z( 0, -5 ), 0, 1, 0, Z( 0, 2 ) }, { 1, 0, 0, Z( 0, -2 ), 9 } };
    /// <summary>
    /// The leading minors 4, 16 and 44 are all positive, so SymPD is positive definite and its
    /// determinant is 44.
    /// </summary>
    static readonly DoubleComplex[,] SymPD = { { 4, 2, 0 }, { 2, 5, 1 }, { 0, 1, 3 } };
    /// <summary>
    /// The leading minors are 4, then 20 - (1+i)(1-i) = 18, then 38, so HermPD is positive definite
    /// with determinant 38.
    /// </summary>
    static readonly DoubleComplex[,] HermPD = { { 4, Z( 1, 1 ), 0 }, { Z( 1, -1 ), 5, Z( 0, 2 ) }, { 0, Z( 0, -2 ), 3 } };

    // Right-hand sides: two columns, complex for the Hermitian classes.
    static DoubleComplex[,] Rhs( int n, bool complex )
    {
      // For n = 2 the first column is 1, 2 and the second is -3, -1; the complex form adds
      // imaginary parts, giving 1, 2+0.5i and -3-i, -1-i.
      var b = new DoubleComplex[n, 2];
      for ( int i = 0; i < n; ++i )
      {
        b[i, 0] = Z( i + 1, complex ? 0.5 * i : 0 );
        b[i, 1] = Z( 2 * i - 3, complex ? -1 : 0 );
      }
      return b;
    }

    /// <summary>
    /// Dm and Fm keep only the real part of each entry; Cm narrows each entry to FloatComplex.
    /// </summary>
    static DoubleMatrix Dm( DoubleComplex[,] a ) { var m = new DoubleMatrix( a.GetLength( 0 ), a.GetLength( 1 ) ); Fill( a, ( i, j, v ) => m[i, j] = v.Real ); return m; }
    static FloatMatrix Fm( DoubleComplex[,] a ) { var m = new FloatMatrix( a.GetLength( 0 ), a.GetLength( 1 ) ); Fill( a, ( i, j, v ) => m[i, j] = (float)v.Real ); return m; }
    static DoubleComplexMatrix Zm( DoubleComplex[,] a ) { var m = new DoubleComplexMatrix( a.GetLength( 0 ), a.GetLength( 1 ) ); Fill( a, ( i, j, v ) => m[i, j] = v ); return m; }
    static FloatComplexMatrix Cm( DoubleComplex[,] a ) { var m = new FloatComplexMatrix( a.GetLength( 0 ), a.GetLength( 1 ) ); Fill( a, ( i, j, v ) => m[i, j] = (FloatComplex)v ); return m; }

    /// <summary>
    /// Visits every entry in row-major order and passes its indices and value to the setter.
    /// </summary>
    static void Fill( DoubleComplex[,] a, Action<int, int, DoubleComplex> set )
    {
      for ( int i = 0; i < a.GetLength( 0 ); ++i )
        for ( int j = 0; j < a.GetLength( 1 ); ++j ) set( i, j, a[i, j] );
    }

    // Determinant by cofactor expansion along the first row.
    static DoubleComplex Cofactor( DoubleComplex[,] a )
    {
      // This is a recursive Laplace expansion: each minor drops row 0 and column j, and the signs
      // alternate with j. For {{1,2},{2,4}} it gives 1·4 - 2·2 = 0. The cost grows like n!, which
      // stays small for 5x5 inputs.
      int n = a.GetLength( 0 );
      if ( n == 1 ) return a[0, 0];
      DoubleComplex det = 0;
      for ( int j = 0; j < n; ++j )
      {
        var m = new DoubleComplex[n - 1, n - 1];
        for ( int r = 1; r < n; ++r )
          for ( int c = 0, k = 0; c < n; ++c ) if ( c != j ) m[r - 1, k++] = a[r, c];
        det += ( j % 2 == 0 ? 1.0 : -1.0 ) * a[0, j] * Cofactor( m );
      }
      return det;
    }

    static double OneNorm( int n, Func<int, int, DoubleComplex> a )
    {
      // The result is the largest column sum of moduli; for SymPD the column sums are 6, 8 and 4,
      // so the one-norm is 8.
      double max = 0;
      for ( int j = 0; j < n; ++j )
      {
        double sum = 0;
        for ( int i = 0; i < n; ++i ) sum += Math.Sqrt( a( i, j ).Real * a( i, j ).Real + a( i, j ).Imag * a( i, j ).Imag );
        max = Math.Max( max, sum );
      }
      return max;
    }

    // A·x = b (b the first column of B), A·X = B, inverse·A = I, the determinant by cofactors and
    // the reciprocal condition number 1/(|A|·|inverse|) in the one-norm.
    static void Verify( DoubleComplex[,] a, DoubleComplex[,] b, int rows, int cols, DoubleComplexVector x,
      Func<int, int, DoubleComplex> X, Func<int, int, DoubleComplex> inv, DoubleComplex det, double rcond, double tol )
    {
      // The factorization must report n rows and n columns, matching the square input.
      int n = a.GetLength( 0 );
      Assert.Equal( n, rows );
      Assert.Equal( n, cols );
      for ( int i = 0; i < n; ++i )
      {
        DoubleComplex ax = 0;
        for ( int j = 0; j < n; ++j ) ax += a[i, j] * x[j];
        // x was solved for the first right-hand-side column only.
        Check.Close( b[i, 0], ax, tol );
        for ( int k = 0; k < n; ++k )
        {
          DoubleComplex ia = 0, aX = 0;
          for ( int j = 0; j < n; ++j ) ia += inv( i, j ) * a[j, k];
          // inverse·A is checked against every column of the identity.
          Check.Close( i == k ? 1.0 : 0.0, ia, tol );
          // B has only two columns, so the multi-column solution is compared only for k = 0 and 1.
          if ( k >= 2 ) continue;
          for ( int j = 0; j < n; ++j ) aX += a[i, j] * X( j, k );
          Check.Close( b[i, k], aX, tol );
        }
      }
      // The reference values come from the exact DoubleComplex input, so float factorizations are
      // judged against it at 1e-4.
      Check.Close( Cofactor( a ), det, tol );
      // The one-norm of the inverse is taken from the factorization's own Inverse, so this check
      // relies on the inverse check above.
      Check.Close( 1.0 / ( OneNorm( n, ( i, j ) => a[i, j] ) * OneNorm( n, inv ) ), rcond, tol );
    }

    [Fact]
    public void SymFactEveryClassSolvesInvertsAndGivesDeterminantAndCondition()
    {
      // Five-row right-hand sides go with the 5x5 indefinite matrices, and three-row ones with the
      // 3x3 positive definite matrices.
      DoubleComplex[,] rb = Rhs( 5, false ), zb = Rhs( 5, true ), rb3 = Rhs( 3, false ), zb3 = Rhs( 3, true );

      var ds = new DoubleSymFact( new DoubleSymmetricMatrix( Dm( Sym ) ) );
      var dsX = ds.Solve( Dm( rb ) ); var dsI = ds.Inverse();
      Assert.True( ds.IsGood && !ds.IsSingular );
      Verify( Sym, rb, ds.Rows, ds.Cols, ds.Solve( Dm( rb ).Col( 0 ) ), ( i, j ) => dsX[i, j], ( i, j ) => dsI[i, j], ds.Determinant(), ds.ConditionNumber(), 1e-10 );

      // Factor after construction: the factorization of the earlier matrix is replaced.
      var fs = new FloatSymFact( new FloatSymmetricMatrix( Fm( SymPD ) ) );
      // The earlier factorization was of the 3x3 SymPD; Verify's row and column checks against the
      // 5x5 Sym show that it was replaced.
      fs.Factor( new FloatSymmetricMatrix( Fm( Sym ) ) );
      var fsX = fs.Solve( Fm( rb ) ); var fsI = fs.Inverse();
      Assert.True( fs.IsGood && !fs.IsSingular );
      // The float vector is widened to DoubleVector, which then converts to DoubleComplexVector
      // for Verify.
      Verify( Sym, rb, fs.Rows, fs.Cols, (DoubleVector)fs.Solve( Fm( rb ).Col( 0 ) ), ( i, j ) => fsX[i, j], ( i, j ) => fsI[i, j], fs.Determinant(), fs.ConditionNumber(), 1e-4 );

      var dh = new DoubleHermitianFact( new DoubleHermitianMatrix( Zm( Herm ) ) );
      var dhX = dh.Solve( Zm( zb ) ); var dhI = dh.Inverse();
      Assert.True( dh.IsGood && !dh.IsSingular );
      Verify( Herm, zb, dh.Rows, dh.Cols, dh.Solve( Zm( zb ).Col( 0 ) ), ( i, j ) => dhX[i, j], ( i, j ) => dhI[i, j], dh.Determinant(), dh.ConditionNumber(), 1e-10 );

      var fh = new FloatHermitianFact( new FloatHermitianMatrix( Cm( Herm ) ) );
      var fhX = fh.Solve( Cm( zb ) ); var fhI = fh.Inverse();
      Assert.True( fh.IsGood && !fh.IsSingular );
      Verify( Herm, zb, fh.Rows, fh.Cols, fh.Solve( Cm( zb ).Col( 0 ) ), ( i, j ) => fhX[i, j], ( i, j ) => fhI[i, j], fh.Determinant(), fh.ConditionNumber(), 1e-4 );

      var dp = new DoubleSymPDFact( new DoubleSymmetricMatrix( Dm( SymPD ) ) );
      var dpX = dp.Solve( Dm( rb3 ) ); var dpI = dp.Inverse();
      // The positive definite classes are checked through IsPositiveDefinite instead of
      // IsSingular.
      Assert.True( dp.IsGood && dp.IsPositiveDefinite );
      Verify( SymPD, rb3, dp.Rows, dp.Cols, dp.Solve( Dm( rb3 ).Col( 0 ) ), ( i, j ) => dpX[i, j], ( i, j ) => dpI[i, j], dp.Determinant(), dp.ConditionNumber(), 1e-10 );

      var fp = new FloatSymPDFact( new FloatSymmetricMatrix( Fm( SymPD ) ) );
      var fpX = fp.Solve( Fm( rb3 ) ); var fpI = fp.Inverse();
      Assert.True( fp.IsGood && fp.IsPositiveDefinite );
      Verify( SymPD, rb3, fp.Rows, fp.Cols, (DoubleVector)fp.Solve( Fm( rb3 ).Col( 0 ) ), ( i, j ) => fpX[i, j], ( i, j ) => fpI[i, j], fp.Determinant(), fp.ConditionNumber(), 1e-4 );

      var dq = new DoubleHermitianPDFact( new DoubleHermitianMatrix( Zm( HermPD ) ) );
      var dqX = dq.Solve( Zm( zb3 ) ); var dqI = dq.Inverse();
      Assert.True( dq.IsGood && dq.IsPositiveDefinite );
      Verify( HermPD, zb3, dq.Rows, dq.Cols, dq.Solve( Zm( zb3 ).Col( 0 ) ), ( i, j ) => dqX[i, j], ( i, j ) => dqI[i, j], dq.Determinant(), dq.ConditionNumber(), 1e-10 );

      var fq = new FloatHermitianPDFact( new FloatHermitianMatrix( Cm( HermPD ) ) );
      var fqX = fq.Solve( Cm( zb3 ) ); var fqI = fq.Inverse();
      Assert.True( fq.IsGood && fq.IsPositiveDefinite );
      Verify( HermPD, zb3, fq.Rows, fq.Cols, fq.Solve( Cm( zb3 ).Col( 0 ) ), ( i, j ) => fqX[i, j], ( i, j ) => fqI[i, j], fq.Determinant(), fq.ConditionNumber(), 1e-4 );
    }

    // A singular (indefinite) or not positive definite (PD) factorization: not good, Solve and
    // Inverse throw, Determinant and ConditionNumber give zero.
    static void Bad( bool good, Action solve, Action inverse, DoubleComplex det, double rcond )
    {
      // A zero tolerance requires the determinant and the condition number to be exactly zero.
      Assert.False( good );
      Assert.Throws<SingularMatrixException>( solve );
      Assert.Throws<SingularMatrixException>( inverse );
      Check.Close( 0.0, det, 0 );
      Check.Close( 0.0, rcond, 0 );
    }

    [Fact]
    public void SymFactSingularOrNotPositiveDefiniteRefusesSolveAndInverse()
    {
      // Both singular inputs have determinant 0: 1·4 - 2·2, and 1·2 - (1+i)(1-i) = 2 - 2.
      DoubleComplex[,] sing = { { 1, 2 }, { 2, 4 } }, hsing = { { 1, Z( 1, 1 ) }, { Z( 1, -1 ), 2 } };
      // Both have determinant 1 - 4 = -3, which is negative, so neither is positive definite
      // although both are nonsingular.
      DoubleComplex[,] npd = { { 1, 2 }, { 2, 1 } }, hnpd = { { 1, Z( 0, 2 ) }, { Z( 0, -2 ), 1 } };
      DoubleComplex[,] rb = Rhs( 2, false ), zb = Rhs( 2, true );

      var ds = new DoubleSymFact( new DoubleSymmetricMatrix( Dm( sing ) ) );
      Assert.True( ds.IsSingular );
      // Solve alternates between the matrix and single-column overloads across the classes, so
      // both refusal paths are exercised.
      Bad( ds.IsGood, () => ds.Solve( Dm( rb ) ), () => ds.Inverse(), ds.Determinant(), ds.ConditionNumber() );
      var fs = new FloatSymFact( new FloatSymmetricMatrix( Fm( sing ) ) );
      Assert.True( fs.IsSingular );
      Bad( fs.IsGood, () => fs.Solve( Fm( rb ).Col( 0 ) ), () => fs.Inverse(), fs.Determinant(), fs.ConditionNumber() );
      var dh = new DoubleHermitianFact( new DoubleHermitianMatrix( Zm( hsing ) ) );
      Assert.True( dh.IsSingular );
      Bad( dh.IsGood, () => dh.Solve( Zm( zb ) ), () => dh.Inverse(), dh.Determinant(), dh.ConditionNumber() );
      var fh = new FloatHermitianFact( new FloatHermitianMatrix( Cm( hsing ) ) );
      Assert.True( fh.IsSingular );
      Bad( fh.IsGood, () => fh.Solve( Cm( zb ).Col( 0 ) ), () => fh.Inverse(), fh.Determinant(), fh.ConditionNumber() );

      var dp = new DoubleSymPDFact( new DoubleSymmetricMatrix( Dm( npd ) ) );
      Assert.False( dp.IsPositiveDefinite );
      Bad( dp.IsGood, () => dp.Solve( Dm( rb ).Col( 0 ) ), () => dp.Inverse(), dp.Determinant(), dp.ConditionNumber() );
      var fp = new FloatSymPDFact( new FloatSymmetricMatrix( Fm( npd ) ) );
      Assert.False( fp.IsPositiveDefinite );
      Bad( fp.IsGood, () => fp.Solve( Fm( rb ) ), () => fp.Inverse(), fp.Determinant(), fp.ConditionNumber() );
      var dq = new DoubleHermitianPDFact( new DoubleHermitianMatrix( Zm( hnpd ) ) );
      Assert.False( dq.IsPositiveDefinite );
      Bad( dq.IsGood, () => dq.Solve( Zm( zb ).Col( 0 ) ), () => dq.Inverse(), dq.Determinant(), dq.ConditionNumber() );
      var fq = new FloatHermitianPDFact( new FloatHermitianMatrix( Cm( hnpd ) ) );
      Assert.False( fq.IsPositiveDefinite );
      Bad( fq.IsGood, () => fq.Solve( Cm( zb ) ), () => fq.Inverse(), fq.Determinant(), fq.ConditionNumber() );
    }

    [Fact]
    public void SymFactRightHandSideOfWrongLengthThrows()
    {
      DoubleComplex[,] b = Rhs( 2, true );
      // Every matrix here is 3x3 while the right-hand side has two rows; the calls alternate
      // between the matrix and vector overloads.
      Assert.Throws<MismatchedSizeException>( () => new DoubleSymFact( new DoubleSymmetricMatrix( Dm( SymPD ) ) ).Solve( Dm( b ).Col( 0 ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatSymFact( new FloatSymmetricMatrix( Fm( SymPD ) ) ).Solve( Fm( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new DoubleHermitianFact( new DoubleHermitianMatrix( Zm( HermPD ) ) ).Solve( Zm( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatHermitianFact( new FloatHermitianMatrix( Cm( HermPD ) ) ).Solve( Cm( b ).Col( 0 ) ) );
      Assert.Throws<MismatchedSizeException>( () => new DoubleSymPDFact( new DoubleSymmetricMatrix( Dm( SymPD ) ) ).Solve( Dm( b ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatSymPDFact( new FloatSymmetricMatrix( Fm( SymPD ) ) ).Solve( Fm( b ).Col( 0 ) ) );
      Assert.Throws<MismatchedSizeException>( () => new DoubleHermitianPDFact( new DoubleHermitianMatrix( Zm( HermPD ) ) ).Solve( Zm( b ).Col( 0 ) ) );
      Assert.Throws<MismatchedSizeException>( () => new FloatHermitianPDFact( new FloatHermitianMatrix( Cm( HermPD ) ) ).Solve( Cm( b ) ) );
    }

    // A restored copy and a clone solve, and give determinant and condition number, as the original.
    static void Same<T>( T f, Func<T, DoubleComplexVector> solve, Func<T, DoubleComplex> det, Func<T, double> rcond ) where T : ICloneable
    {
      // Solve, determinant and condition number of the original are compared with both a
      // Check.Roundtrip copy and a Clone; T must be ICloneable for the Clone call.
      foreach ( T g in new[] { Check.Roundtrip( f ), (T)f.Clone() } )
      {
        Check.Close( solve( f ), solve( g ) );
        Check.Close( det( f ), det( g ) );
        Check.Close( rcond( f ), rcond( g ) );
      }
    }

    [Fact]
    public void SymFactRestoredAndClonedGiveTheSameResults()
    {
      // Each of the eight classes goes through Same with the matrix it was verified on above and
      // the first right-hand-side column.
      DoubleComplex[,] rb = Rhs( 5, false ), zb = Rhs( 5, true ), rb3 = Rhs( 3, false ), zb3 = Rhs( 3, true );
      Same( new DoubleSymFact( new DoubleSymmetricMatrix( Dm( Sym ) ) ), f => f.Solve( Dm( rb ).Col( 0 ) ), f => f.Determinant(), f => f.ConditionNumber() );
      Same( new FloatSymFact( new FloatSymmetricMatrix( Fm( Sym ) ) ), f => (DoubleVector)f.Solve( Fm( rb ).Col( 0 ) ), f => f.Determinant(), f => f.ConditionNumber() );
      Same( new DoubleHermitianFact( new DoubleHermitianMatrix( Zm( Herm ) ) ), f => f.Solve( Zm( zb ).Col( 0 ) ), f => f.Determinant(), f => f.ConditionNumber() );
      Same( new FloatHermitianFact( new FloatHermitianMatrix( Cm( Herm ) ) ), f => f.Solve( Cm( zb ).Col( 0 ) ), f => f.Determinant(), f => f.ConditionNumber() );
      Same( new DoubleSymPDFact( new DoubleSymmetricMatrix( Dm( SymPD ) ) ), f => f.Solve( Dm( rb3 ).Col( 0 ) ), f => f.Determinant(), f => f.ConditionNumber() );
      Same( new FloatSymPDFact( new FloatSymmetricMatrix( Fm( SymPD ) ) ), f => (DoubleVector)f.Solve( Fm( rb3 ).Col( 0 ) ), f => f.Determinant(), f => f.ConditionNumber() );
      Same( new DoubleHermitianPDFact( new DoubleHermitianMatrix( Zm( HermPD ) ) ), f => f.Solve( Zm( zb3 ).Col( 0 ) ), f => f.Determinant(), f => f.ConditionNumber() );
      Same( new FloatHermitianPDFact( new FloatHermitianMatrix( Cm( HermPD ) ) ), f => f.Solve( Cm( zb3 ).Col( 0 ) ), f => f.Determinant(), f => f.ConditionNumber() );
    }
  }
}
