/*
 * Tests the tridiagonal matrix types in double, float and both complex precisions by turning a
 * matrix into a full DoubleMatrix with Dense and comparing it against Band, which builds the
 * expected full matrix from an element function on the three central diagonals. The samples a and
 * b give every band element a known nonzero value, so norms, sums and quotients can be checked by
 * hand. The float test repeats the double one with float matrices and a looser tolerance for
 * quotients. Later tests cover constructor and size errors, refused writes off the band, out of
 * range indices, and copies made by Check.Roundtrip or Clone.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;

namespace Tests
{
  /// <summary>The tridiagonal matrices of the four precisions and their norms.</summary>
  [Collection( Installed.Name )]
  public class TriDiagMatrixTests
  {
    // A is cut from a full 4x5 matrix of a(i,j); B holds 1, 2, 3 on the super-, main and subdiagonal.
    static double a( int i, int j ) { return 10 * ( i + 1 ) + j + 1; }
    /// <summary>
    /// a(1,2) is 23: the row number and then the column number, each counted from 1. Neither a nor
    /// b is zero anywhere on the band, so the quotient cases stay finite.
    /// </summary>
    static double b( int i, int j ) { return i - j + 2; }

    /// <summary>The general matrix with f on the three central diagonals and zero elsewhere.</summary>
    static DoubleMatrix Band( int rows, int cols, Func<int, int, double> f )
    {
      DoubleMatrix m = new DoubleMatrix( rows, cols );
      for ( int i = 0; i < rows; ++i )
        for ( int j = 0; j < cols; ++j )
          if ( Math.Abs( i - j ) <= 1 ) m[i, j] = f( i, j );
      return m;
    }

    /// <summary>
    /// Every element is read through the indexer, off-band ones included, so each comparison also
    /// checks that the matrix reads zero outside the band.
    /// </summary>
    static DoubleMatrix Dense( DoubleTriDiagMatrix A )
    {
      DoubleMatrix m = new DoubleMatrix( A.Rows, A.Cols );
      for ( int i = 0; i < A.Rows; ++i )
        for ( int j = 0; j < A.Cols; ++j ) m[i, j] = A[i, j];
      return m;
    }

    /// <summary>
    /// Each float element is widened to double so that it can be compared with Band's double
    /// results.
    /// </summary>
    static DoubleMatrix Dense( FloatTriDiagMatrix A )
    {
      DoubleMatrix m = new DoubleMatrix( A.Rows, A.Cols );
      for ( int i = 0; i < A.Rows; ++i )
        for ( int j = 0; j < A.Cols; ++j ) m[i, j] = A[i, j];
      return m;
    }

    /// <summary>
    /// M holds a at every position, so building A from it checks that the constructor keeps only
    /// the band.
    /// </summary>
    [Fact]
    public void DoubleTriDiag_BuildsReadsAndComputes()
    {
      DoubleMatrix M = new DoubleMatrix( 4, 5 );
      for ( int i = 0; i < 4; ++i ) for ( int j = 0; j < 5; ++j ) M[i, j] = a( i, j );
      DoubleTriDiagMatrix A = new DoubleTriDiagMatrix( M ), B = new DoubleTriDiagMatrix( 4, 5 );
      // j runs from max(0, i - 1) to i + 1, the band positions of row i; with 5 columns, i + 1
      // never leaves the matrix for any of the 4 rows.
      for ( int i = 0; i < 4; ++i ) for ( int j = Math.Max( 0, i - 1 ); j <= i + 1; ++j ) B[i, j] = b( i, j );
      Check.Close( Band( 4, 5, a ), Dense( A ) );
      Check.Close( Band( 4, 5, b ), Dense( B ) );
      // Diagonal( 1 ) of a 4x5 matrix has four entries, a(0,1) to a(3,4), while Diagonal( -1 ) has
      // three, at [1,0], [2,1] and [3,2].
      Check.Close( new DoubleVector( 12, 23, 34, 45 ), A.Diagonal( 1 ) );
      Check.Close( new DoubleVector( 21, 32, 43 ), A.Diagonal( -1 ) );
      // Diagonal( 2 ) lies off the band but inside the matrix, at [0,2], [1,3] and [2,4], so it is
      // expected as three zeros.
      Check.Close( new DoubleVector( 3 ), A.Diagonal( 2 ) );
      Check.Close( Band( 4, 5, a ).Transpose(), Dense( A.Transpose() ) );
      // The band rows are 11 12; 21 22 23; 32 33 34; 43 44 45. Column sums are 32, 66, 99, 78, 45,
      // giving a one norm of 99; row sums are 23, 66, 99, 132, giving an infinity norm of 132.
      Check.Close( 99, MatrixFunctions.OneNorm( A ) );
      Check.Close( 132, MatrixFunctions.InfinityNorm( A ) );

      // Arithmetic is element by element on the three diagonals; the statics give the operators' results.
      Check.Close( Band( 4, 5, ( i, j ) => -a( i, j ) ), Dense( -A ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) + b( i, j ) ), Dense( A + B ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) - b( i, j ) ), Dense( A - B ) );
      // Products and quotients are element by element, not matrix products: A * B at [1,0] is 21 *
      // 3 = 63.
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) * b( i, j ) ), Dense( A * B ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) / b( i, j ) ), Dense( A / B ) );
      Check.Close( Band( 4, 5, ( i, j ) => 2 + a( i, j ) ), Dense( 2 + A ) );
      Check.Close( Band( 4, 5, ( i, j ) => 2 - a( i, j ) ), Dense( 2 - A ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) - 2 ), Dense( A - 2 ) );
      Check.Close( Band( 4, 5, ( i, j ) => 2 * a( i, j ) ), Dense( 2 * A ) );
      Check.Close( Band( 4, 5, ( i, j ) => 2 / a( i, j ) ), Dense( 2 / A ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) / 2 ), Dense( A / 2 ) );
      // Assert.Equal compares the arrays pairwise using the matrices' own equality, so each
      // operator result must equal the static method or the swapped operator at the same index.
      Assert.Equal( new[] { A + 2, A * 2, -A, A + B, 2 + A, A + 2, A - B, 2 - A, A - 2, A * B, 2 * A, A * 2, A / B, 2 / A, A / 2 },
        new[] { 2 + A, 2 * A, DoubleTriDiagMatrix.Negate( A ), DoubleTriDiagMatrix.Add( A, B ), DoubleTriDiagMatrix.Add( 2, A ),
          DoubleTriDiagMatrix.Add( A, 2 ), DoubleTriDiagMatrix.Subtract( A, B ), DoubleTriDiagMatrix.Subtract( 2, A ),
          DoubleTriDiagMatrix.Subtract( A, 2 ), DoubleTriDiagMatrix.Multiply( A, B ), DoubleTriDiagMatrix.Multiply( 2, A ),
          DoubleTriDiagMatrix.Multiply( A, 2 ), DoubleTriDiagMatrix.Divide( A, B ), DoubleTriDiagMatrix.Divide( 2, A ),
          DoubleTriDiagMatrix.Divide( A, 2 ) } );
      // Equals( null ) must return false without throwing.
      Assert.True( A == new DoubleTriDiagMatrix( M ) && A != B && !A.Equals( null ) );
      Assert.Equal( new DoubleTriDiagMatrix( M ).GetHashCode(), A.GetHashCode() );

      // Resize keeps what lies inside both sizes; the leading submatrix is a view.
      DoubleTriDiagMatrix R = (DoubleTriDiagMatrix)A.Clone();
      // Growing to 5x6 keeps all of A and adds zeros in the new row and column; shrinking to 3x3
      // then keeps the leading band.
      R.Resize( 5, 6 );
      Check.Close( Band( 5, 6, ( i, j ) => i < 4 && j < 5 ? a( i, j ) : 0 ), Dense( R ) );
      R.Resize( 3, 3 );
      Check.Close( Band( 3, 3, a ), Dense( R ) );
      DoubleTriDiagMatrix L = R.LeadingSubmatrix( 3 );
      Check.Close( Band( 3, 3, a ), Dense( L ) );
      L[1, 2] = -1;
      Assert.Equal( -1.0, R[1, 2] );

      // Columns of three slots (above, on, below the diagonal); the data vector is shared, a shallow copy too.
      DoubleVector data = new DoubleVector( 0, 1, 3, 2, 4, 6, 5, 7, 0 );
      // With three slots per column, element [i,j] sits at data[3*j + i - j + 1]: [1,0] is
      // data[2], [0,1] is data[3], [1,1] is data[4]. The first and last slots, above [0,0] and
      // below [2,2], fall outside the matrix.
      DoubleTriDiagMatrix C = new DoubleTriDiagMatrix( data, 3, 3 );
      Assert.Equal( "3x3 [ 1 2 0  3 4 5  0 6 7 ]", C.ToString() );
      Assert.Equal( "3x3 [ 01 02 00  03 04 05  00 06 07 ]", C.ToString( "00" ) );
      // The inline shallow copy writes 9 straight into data[4]; S is deepened before its own
      // write, so C keeps 9.
      C.ShallowCopy()[1, 1] = 9;
      Assert.Equal( 9.0, data[4] );
      DoubleTriDiagMatrix S = C.ShallowCopy();
      S.DeepenThisCopy();
      S[1, 1] = 8;
      Assert.Equal( 9.0, C[1, 1] );

      // From a band matrix only the three central diagonals are taken.
      DoubleBandMatrix W = new DoubleBandMatrix( 4, 5, 2, 1 );
      // Diagonal k gets k + 5, so the band matrix holds 3, 4, 5, 6 on diagonals -2 to 1; the
      // tridiagonal copy must keep 4, 5, 6 and drop the second subdiagonal.
      for ( int k = -2; k <= 1; ++k ) W.Diagonal( k ).Set( k + 5 );
      Check.Close( Band( 4, 5, ( i, j ) => j - i + 5 ), Dense( new DoubleTriDiagMatrix( W ) ) );
    }

    [Fact]
    public void FloatTriDiag_BuildsReadsAndComputes()
    {
      // Used for the float quotients; the other results are whole numbers or halves, which float
      // holds exactly.
      const double tol = 1e-4;
      FloatMatrix M = new FloatMatrix( 4, 5 );
      for ( int i = 0; i < 4; ++i ) for ( int j = 0; j < 5; ++j ) M[i, j] = (float)a( i, j );
      FloatTriDiagMatrix A = new FloatTriDiagMatrix( M ), B = new FloatTriDiagMatrix( 4, 5 );
      for ( int i = 0; i < 4; ++i ) for ( int j = Math.Max( 0, i - 1 ); j <= i + 1; ++j ) B[i, j] = (float)b( i, j );
      Check.Close( Band( 4, 5, a ), Dense( A ) );
      Check.Close( Band( 4, 5, b ), Dense( B ) );
      Check.Close( new DoubleVector( 12, 23, 34, 45 ), A.Diagonal( 1 ) );
      Check.Close( new DoubleVector( 21, 32, 43 ), A.Diagonal( -1 ) );
      Check.Close( new DoubleVector( 3 ), A.Diagonal( 2 ) );
      Check.Close( Band( 4, 5, a ).Transpose(), Dense( A.Transpose() ) );
      Check.Close( 99, MatrixFunctions.OneNorm( A ) );
      Check.Close( 132, MatrixFunctions.InfinityNorm( A ) );
      // The float matrix converts implicitly to the double tridiagonal type and keeps the same
      // elements.
      DoubleTriDiagMatrix D = A;
      Check.Close( Band( 4, 5, a ), Dense( D ) );

      // From here the double checks repeat on float matrices, with the results widened by Dense.
      Check.Close( Band( 4, 5, ( i, j ) => -a( i, j ) ), Dense( -A ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) + b( i, j ) ), Dense( A + B ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) - b( i, j ) ), Dense( A - B ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) * b( i, j ) ), Dense( A * B ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) / b( i, j ) ), Dense( A / B ), tol );
      Check.Close( Band( 4, 5, ( i, j ) => 2 + a( i, j ) ), Dense( 2 + A ) );
      Check.Close( Band( 4, 5, ( i, j ) => 2 - a( i, j ) ), Dense( 2 - A ) );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) - 2 ), Dense( A - 2 ) );
      Check.Close( Band( 4, 5, ( i, j ) => 2 * a( i, j ) ), Dense( 2 * A ) );
      Check.Close( Band( 4, 5, ( i, j ) => 2 / a( i, j ) ), Dense( 2 / A ), tol );
      Check.Close( Band( 4, 5, ( i, j ) => a( i, j ) / 2 ), Dense( A / 2 ) );
      Assert.Equal( new[] { A + 2, A * 2, -A, A + B, 2 + A, A + 2, A - B, 2 - A, A - 2, A * B, 2 * A, A * 2, A / B, 2 / A, A / 2 },
        new[] { 2 + A, 2 * A, FloatTriDiagMatrix.Negate( A ), FloatTriDiagMatrix.Add( A, B ), FloatTriDiagMatrix.Add( 2, A ),
          FloatTriDiagMatrix.Add( A, 2 ), FloatTriDiagMatrix.Subtract( A, B ), FloatTriDiagMatrix.Subtract( 2, A ),
          FloatTriDiagMatrix.Subtract( A, 2 ), FloatTriDiagMatrix.Multiply( A, B ), FloatTriDiagMatrix.Multiply( 2, A ),
          FloatTriDiagMatrix.Multiply( A, 2 ), FloatTriDiagMatrix.Divide( A, B ), FloatTriDiagMatrix.Divide( 2, A ),
          FloatTriDiagMatrix.Divide( A, 2 ) } );
      Assert.True( A == new FloatTriDiagMatrix( M ) && A != B && !A.Equals( null ) );
      Assert.Equal( new FloatTriDiagMatrix( M ).GetHashCode(), A.GetHashCode() );

      FloatTriDiagMatrix R = (FloatTriDiagMatrix)A.Clone();
      R.Resize( 5, 6 );
      Check.Close( Band( 5, 6, ( i, j ) => i < 4 && j < 5 ? a( i, j ) : 0 ), Dense( R ) );
      R.Resize( 3, 3 );
      Check.Close( Band( 3, 3, a ), Dense( R ) );
      FloatTriDiagMatrix L = R.LeadingSubmatrix( 3 );
      Check.Close( Band( 3, 3, a ), Dense( L ) );
      L[1, 2] = -1;
      Assert.Equal( -1f, R[1, 2] );

      FloatVector data = new FloatVector( 0, 1, 3, 2, 4, 6, 5, 7, 0 );
      FloatTriDiagMatrix C = new FloatTriDiagMatrix( data, 3, 3 );
      Assert.Equal( "3x3 [ 1 2 0  3 4 5  0 6 7 ]", C.ToString() );
      Assert.Equal( "3x3 [ 01 02 00  03 04 05  00 06 07 ]", C.ToString( "00" ) );
      C.ShallowCopy()[1, 1] = 9;
      Assert.Equal( 9f, data[4] );
      FloatTriDiagMatrix S = C.ShallowCopy();
      S.DeepenThisCopy();
      S[1, 1] = 8;
      Assert.Equal( 9f, C[1, 1] );

      FloatBandMatrix W = new FloatBandMatrix( 4, 5, 2, 1 );
      for ( int k = -2; k <= 1; ++k ) W.Diagonal( k ).Set( k + 5 );
      Check.Close( Band( 4, 5, ( i, j ) => j - i + 5 ), Dense( new FloatTriDiagMatrix( W ) ) );
    }

    [Fact]
    public void ComplexTriDiag_DiagonalsAreViewsAndNormsSumModuli()
    {
      // 5x3: subdiagonal (1,0) (2,1) (3,2), superdiagonal (0,1) (1,2). Column sums 7, 8, 16; row sums 6, 8, 7, 10.
      DoubleComplexTriDiagMatrix Z = new DoubleComplexTriDiagMatrix( 5, 3 );
      Z.Diagonal( -1 ).Set( new DoubleComplex( 0, 2 ) );
      // Diagonal returns a view: setting its third entry changes [3,2] of Z, as the next check and
      // the norms show.
      Z.Diagonal( -1 )[2] = new DoubleComplex( 6, 8 );
      // 3+4i has modulus 5, 6+8i modulus 10, 2i modulus 2 and -1 modulus 1; both norms add these
      // moduli.
      Z.Diagonal().Set( new DoubleComplex( 3, 4 ) );
      Z.Diagonal( 1 ).Set( new DoubleComplex( -1, 0 ) );
      Check.Close( new DoubleComplexVector( new DoubleComplex( 0, 2 ), new DoubleComplex( 0, 2 ), new DoubleComplex( 6, 8 ) ), Z.Diagonal( -1 ) );
      Check.Close( new DoubleComplexVector( new DoubleComplex( -1, 0 ), new DoubleComplex( -1, 0 ) ), Z.Diagonal( 1 ) );
      // Diagonal( -3 ) of a 5x3 matrix covers [3,0] and [4,1], off the band, so it is two zeros.
      Check.Close( new DoubleComplexVector( 2 ), Z.Diagonal( -3 ) );
      Check.Close( 16, MatrixFunctions.OneNorm( Z ) );
      Check.Close( 10, MatrixFunctions.InfinityNorm( Z ) );

      // Its transpose shape 3x5, so the two norms swap.
      FloatComplexTriDiagMatrix Y = new FloatComplexTriDiagMatrix( 3, 5 );
      Y.Diagonal( 1 ).Set( new FloatComplex( 0, 2 ) );
      Y.Diagonal( 1 )[2] = new FloatComplex( 6, 8 );
      Y.Diagonal().Set( new FloatComplex( 3, 4 ) );
      Y.Diagonal( -1 ).Set( new FloatComplex( -1, 0 ) );
      Check.Close( new DoubleComplexVector( new DoubleComplex( 0, 2 ), new DoubleComplex( 0, 2 ), new DoubleComplex( 6, 8 ) ), Y.Diagonal( 1 ) );
      Check.Close( new DoubleComplexVector( new DoubleComplex( -1, 0 ), new DoubleComplex( -1, 0 ) ), Y.Diagonal( -1 ) );
      // Diagonal( 3 ) of a 3x5 matrix covers [0,3] and [1,4], again two zeros.
      Check.Close( new DoubleComplexVector( 2 ), Y.Diagonal( 3 ) );
      Check.Close( 10, MatrixFunctions.OneNorm( Y ), 1e-4 );
      Check.Close( 16, MatrixFunctions.InfinityNorm( Y ), 1e-4 );
    }

    /// <summary>
    /// The tridiagonal types need at least three rows, so a 2x3 shape is refused in every form: as
    /// dimensions, data, a general matrix or a band matrix. Eight values for 3x3 are one short of
    /// the nine slots the column layout above uses.
    /// </summary>
    [Fact]
    public void TriDiag_RefusesFewerThanThreeRowsShortDataAndMismatchedSizes()
    {
      Assert.Throws<InvalidArgumentException>( () => new DoubleTriDiagMatrix( 2, 3 ) );
      Assert.Throws<InvalidArgumentException>( () => new DoubleTriDiagMatrix( new DoubleVector( 9 ), 2, 3 ) );
      Assert.Throws<InvalidArgumentException>( () => new DoubleTriDiagMatrix( new DoubleMatrix( 2, 3 ) ) );
      Assert.Throws<InvalidArgumentException>( () => new DoubleTriDiagMatrix( new DoubleBandMatrix( 2, 3, 1, 1 ) ) );
      Assert.Throws<InvalidArgumentException>( () => new DoubleTriDiagMatrix( new DoubleVector( 8 ), 3, 3 ) );
      Assert.Throws<InvalidArgumentException>( () => new FloatTriDiagMatrix( 2, 3 ) );
      Assert.Throws<InvalidArgumentException>( () => new FloatTriDiagMatrix( new FloatVector( 9 ), 2, 3 ) );
      Assert.Throws<InvalidArgumentException>( () => new FloatTriDiagMatrix( new FloatMatrix( 2, 3 ) ) );
      Assert.Throws<InvalidArgumentException>( () => new FloatTriDiagMatrix( new FloatBandMatrix( 2, 3, 1, 1 ) ) );
      Assert.Throws<InvalidArgumentException>( () => new FloatTriDiagMatrix( new FloatVector( 8 ), 3, 3 ) );
      Assert.Throws<InvalidArgumentException>( () => new DoubleComplexTriDiagMatrix( 2, 3 ) );
      Assert.Throws<InvalidArgumentException>( () => new FloatComplexTriDiagMatrix( 2, 3 ) );

      // B has one more column and G one more row than the 3x3 operand, so each mismatch comes from
      // a single dimension.
      DoubleTriDiagMatrix A = new DoubleTriDiagMatrix( 3, 3 ), B = new DoubleTriDiagMatrix( 3, 4 );
      FloatTriDiagMatrix F = new FloatTriDiagMatrix( 3, 3 ), G = new FloatTriDiagMatrix( 4, 3 );
      Assert.Throws<MismatchedSizeException>( () => A + B );
      Assert.Throws<MismatchedSizeException>( () => A - B );
      Assert.Throws<MismatchedSizeException>( () => A * B );
      Assert.Throws<MismatchedSizeException>( () => A / B );
      Assert.Throws<MismatchedSizeException>( () => F + G );
      Assert.Throws<MismatchedSizeException>( () => F - G );
      Assert.Throws<MismatchedSizeException>( () => F * G );
      Assert.Throws<MismatchedSizeException>( () => F / G );
    }

    [Fact]
    public void TriDiag_RefusesWritesOffTheBandAndIndicesOutOfRange()
    {
      DoubleTriDiagMatrix A = new DoubleTriDiagMatrix( 4, 4 );
      FloatTriDiagMatrix F = new FloatTriDiagMatrix( 4, 4 );
      // [0,2] and [3,1] lie two diagonals away from the main one, so nonzero writes there are
      // refused.
      Assert.Throws<NonModifiableElementException>( () => A[0, 2] = 1 );
      Assert.Throws<NonModifiableElementException>( () => A[3, 1] = 1 );
      Assert.Throws<NonModifiableElementException>( () => F[0, 2] = 1 );
      Assert.Throws<NonModifiableElementException>( () => F[3, 1] = 1 );
      // Zero may be written there: it is what the element already holds.
      A[0, 3] = 0;
      F[3, 0] = 0;
      Check.Close( new DoubleMatrix( 4, 4 ), Dense( A ) );
      Check.Close( new DoubleMatrix( 4, 4 ), Dense( F ) );

      // Valid indices run from 0 to 3 on both axes, and the check holds for reads and writes
      // alike.
      Assert.Throws<IndexOutOfRangeException>( () => A[4, 0] );
      Assert.Throws<IndexOutOfRangeException>( () => A[0, 4] = 0 );
      Assert.Throws<IndexOutOfRangeException>( () => F[0, 4] );
      Assert.Throws<IndexOutOfRangeException>( () => F[4, 0] = 0 );
      // Offsets of 4 or -4 leave a 4x4 matrix entirely and throw, whereas an offset inside the
      // matrix but off the band, as Diagonal( 2 ) in the double test, returns zeros.
      Assert.Throws<IndexOutOfRangeException>( () => A.Diagonal( 4 ) );
      Assert.Throws<IndexOutOfRangeException>( () => F.Diagonal( -4 ) );
      Assert.Throws<IndexOutOfRangeException>( () => new DoubleComplexTriDiagMatrix( 4, 4 ).Diagonal( -4 ) );
      Assert.Throws<IndexOutOfRangeException>( () => new FloatComplexTriDiagMatrix( 4, 4 ).Diagonal( 4 ) );
    }

    [Fact]
    public void TriDiag_SavedRestoredAndClonedGiveTheOriginalsResults()
    {
      // A is built from Band's general matrix, which is already zero off the band.
      DoubleTriDiagMatrix A = new DoubleTriDiagMatrix( Band( 4, 5, a ) );
      foreach ( DoubleTriDiagMatrix X in new[] { Check.Roundtrip( A ), (DoubleTriDiagMatrix)A.Clone() } )
      {
        Assert.True( X == A );
        Check.Close( Dense( A ), Dense( X ) );
        Check.Close( Dense( A.Transpose() ), Dense( X.Transpose() ) );
        Check.Close( MatrixFunctions.InfinityNorm( A ), MatrixFunctions.InfinityNorm( X ) );
        // Writing -1 at X[1,1] must leave A[1,1] at a(1,1) = 22, so each copy owns its data.
        X[1, 1] = -1;
        Assert.Equal( 22.0, A[1, 1] );
      }

      FloatTriDiagMatrix F = new FloatTriDiagMatrix( 4, 5 );
      // Diagonal k gets 2 - k: 1 above, 2 on and 3 below the diagonal, the same pattern as b.
      for ( int k = -1; k <= 1; ++k ) F.Diagonal( k ).Set( 2 - k );
      foreach ( FloatTriDiagMatrix X in new[] { Check.Roundtrip( F ), (FloatTriDiagMatrix)F.Clone() } )
      {
        Assert.True( X == F );
        Check.Close( Dense( F ), Dense( X ) );
        Check.Close( Dense( F.Transpose() ), Dense( X.Transpose() ) );
        Check.Close( MatrixFunctions.OneNorm( F ), MatrixFunctions.OneNorm( X ) );
        X[1, 1] = -1;
        Assert.Equal( 2f, F[1, 1] );
      }

      // The complex matrices have no Clone; a restored one has the same shape and diagonals.
      DoubleComplexTriDiagMatrix Z = new DoubleComplexTriDiagMatrix( 4, 5 );
      FloatComplexTriDiagMatrix Y = new FloatComplexTriDiagMatrix( 5, 4 );
      for ( int k = -1; k <= 1; ++k )
      {
        // Each diagonal gets its own value, (k,2) in Z and (2,k) in Y, so a restored matrix with
        // swapped or shifted diagonals would fail the comparisons below.
        Z.Diagonal( k ).Set( new DoubleComplex( k, 2 ) );
        Y.Diagonal( k ).Set( new FloatComplex( 2, k ) );
      }
      DoubleComplexTriDiagMatrix Z2 = Check.Roundtrip( Z );
      FloatComplexTriDiagMatrix Y2 = Check.Roundtrip( Y );
      // Y is 5x4, the transposed shape of Z, so the restore must keep rows and columns apart.
      Assert.Equal( new[] { 4, 5, 5, 4 }, new[] { Z2.Rows, Z2.Cols, Y2.Rows, Y2.Cols } );
      for ( int k = -1; k <= 1; ++k )
      {
        Check.Close( Z.Diagonal( k ), Z2.Diagonal( k ) );
        Check.Close( Y.Diagonal( k ), Y2.Diagonal( k ) );
      }
    }
  }
}
