/*
 * Tests the general, symmetric and Hermitian band matrices of all four element types. Each matrix
 * is built from an index formula (G, Sv, Hv or Tri), and its elements, norms and solutions are
 * compared with dense references computed here by Expect, Norm and Times. Single-precision results
 * use the looser tolerance Ft. The first three tests also cover conversions, operators with the
 * half bandwidth each result must have, and Resize. The last two check the exceptions for bad
 * sizes and writes, and that round-tripped and cloned matrices give the same results as the
 * originals.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;

namespace Tests
{
  /// <summary>
  /// Job 5: general, symmetric and Hermitian band matrices, checked against dense references
  /// (elements, norms as largest column/row sums of moduli, A·x = b through the band factorizations).
  /// </summary>
  [Collection( Installed.Name )]
  public class BandTests
  {
    /// <summary>
    /// Tolerance for every float or float-complex check; double checks use Expect's 1e-10 default
    /// or an explicit 1e-9.
    /// </summary>
    const double Ft = 1e-4;

    // General band element (i,j): distinct and with an imaginary part for the complex types.
    static DoubleComplex G( int i, int j ) { return new DoubleComplex( 10 * ( i + 1 ) + j + 1 + ( i == j ? 40 : 0 ), i - 2 * j ); }
    // Symmetric band element, positive definite for order 6 and half bandwidth 2.
    static double Sv( int i, int j ) { int r = Math.Min( i, j ), c = Math.Max( i, j ); return r == c ? 20 + r : 1 + r + 2 * c; }
    // Hermitian band element, positive definite for order 6 and half bandwidth 2.
    static DoubleComplex Hv( int i, int j )
    {
      // The diagonal is real, and the element below the diagonal is the conjugate of its mirror,
      // so the formula is Hermitian: Hv(0,1) = (1, 1.5) and Hv(1,0) = (1, -1.5).
      if ( i == j ) return 20 + i;
      int r = Math.Min( i, j ), c = Math.Max( i, j );
      DoubleComplex v = new DoubleComplex( 1 + r, c - 2 * r + 0.5 );
      return i < j ? v : NMathFunctions.Conj( v );
    }
    // Half bandwidth 1 from a tridiagonal matrix whose subdiagonal holds -5 (never read).
    static DoubleComplex Tri( int i, int j ) { return Math.Abs( i - j ) > 1 ? 0 : i == j ? 2 + i : i < j ? new DoubleComplex( i + 1, 1 ) : new DoubleComplex( j + 1, -1 ); }
    /// <summary>
    /// Real part of Tri, a symmetric tridiagonal: TriR(0,1) = TriR(1,0) = 1 and TriR(2,2) = 4.
    /// </summary>
    static double TriR( int i, int j ) { return Tri( i, j ).Real; }

    /// <summary>
    /// True when (i,j) lies within lb subdiagonals and ub superdiagonals: with lb = 1 and ub = 2,
    /// (0,2) is inside and (2,0) is outside.
    /// </summary>
    static bool In( int i, int j, int lb, int ub ) { return j - i <= ub && i - j <= lb; }

    /// <summary>Every element of an order-n matrix: want(i,j) inside half bandwidth h, zero outside.</summary>
    static void Expect( Func<int, int, DoubleComplex> want, int n, int h, Func<int, int, DoubleComplex> got, double tol = 1e-10 )
    {
      // Elements outside the band must read as exactly zero, so a stray write outside the band
      // fails here too.
      for ( int i = 0; i < n; ++i )
        for ( int j = 0; j < n; ++j )
          Check.Close( In( i, j, h, h ) ? want( i, j ) : 0, got( i, j ), tol );
    }

    /// <summary>
    /// Plain unscaled modulus, computed independently of NMathFunctions.Abs; the test values are
    /// small enough that squaring cannot overflow.
    /// </summary>
    static double Modulus( DoubleComplex z ) { return Math.Sqrt( z.Real * z.Real + z.Imag * z.Imag ); }

    /// <summary>Largest column (one norm) or row (infinity norm) sum of moduli of a dense m x n matrix.</summary>
    static double Norm( int m, int n, Func<int, int, DoubleComplex> a, bool columns )
    {
      // With columns set, p runs over columns and q over rows, otherwise the other way round. For
      // [[1,-2],[3,4]] the column sums are 4 and 6 (one norm 6) and the row sums are 3 and 7
      // (infinity norm 7). best starts at 0, so an empty matrix gives 0.
      double best = 0;
      for ( int p = 0; p < ( columns ? n : m ); ++p )
      {
        double s = 0;
        for ( int q = 0; q < ( columns ? m : n ); ++q ) s += Modulus( columns ? a( q, p ) : a( p, q ) );
        best = Math.Max( best, s );
      }
      return best;
    }

    static DoubleComplexVector Times( int n, Func<int, int, DoubleComplex> a, DoubleComplexVector x )
    {
      // Sums over all n columns, so a must return 0 outside the band for b to match the band
      // matrix's product. Each b[i] is accumulated with +=, so it must start at zero.
      var b = new DoubleComplexVector( n );
      for ( int i = 0; i < n; ++i ) for ( int j = 0; j < n; ++j ) b[i] += a( i, j ) * x[j];
      return b;
    }

    static DoubleVector Re( DoubleComplexVector v ) { return NMathFunctions.Real( v ); }
    /// <summary>
    /// Rounding to float is why every check on a converted vector uses Ft.
    /// </summary>
    static FloatVector ToF( DoubleVector v ) { return new FloatVector( Array.ConvertAll( v.ToArray(), e => (float)e ) ); }
    static FloatComplexVector ToF( DoubleComplexVector v )
    {
      // Each element is converted with the explicit FloatComplex cast, losing precision as in the
      // real version.
      var r = new FloatComplexVector( v.Length );
      for ( int i = 0; i < v.Length; ++i ) r[i] = (FloatComplex)v[i];
      return r;
    }

    /// <summary>Fills each diagonal k of an m x n band through the view Diagonal(k) returns.</summary>
    static void FillBand( int m, int n, int lb, int ub, Action<int, int, DoubleComplex> set )
    {
      // For k >= 0, element t of diagonal k is (t, t+k); for k < 0 it is (t-k, t). The length is
      // min(m, n-k) or min(n, m+k): for m = 4, n = 6 and k = -2 that gives 2 elements, (2,0) and
      // (3,1).
      for ( int k = -lb; k <= ub; ++k )
        for ( int t = 0; t < ( k >= 0 ? Math.Min( m, n - k ) : Math.Min( n, m + k ) ); ++t )
          set( k, t, k >= 0 ? G( t, t + k ) : G( t - k, t ) );
    }

    [Fact]
    public void General_bands_filled_by_diagonal_give_norms_solves_and_conversions()
    {
      // Rows are {m, n, lb, ub}: square, wide and tall. In the tall 6x4 shape, ub = 3 lets the top
      // row reach the last column.
      int[,] shapes = { { 5, 5, 1, 2 }, { 4, 6, 2, 1 }, { 6, 4, 1, 3 } };
      for ( int s = 0; s < 3; ++s )
      {
        int m = shapes[s, 0], n = shapes[s, 1], lb = shapes[s, 2], ub = shapes[s, 3];
        // All four matrices hold the same values: the real types take G's real part, and the float
        // types take a cast of it.
        var A = new DoubleBandMatrix( m, n, lb, ub ); var F = new FloatBandMatrix( m, n, lb, ub );
        var C = new DoubleComplexBandMatrix( m, n, lb, ub ); var FC = new FloatComplexBandMatrix( m, n, lb, ub );
        FillBand( m, n, lb, ub, ( k, t, z ) =>
        {
          A.Diagonal( k )[t] = z.Real; F.Diagonal( k )[t] = (float)z.Real; C.Diagonal( k )[t] = z; FC.Diagonal( k )[t] = (FloatComplex)z;
        } );
        // c is the dense reference, G inside the band and 0 outside; r is its real part for the
        // real types.
        Func<int, int, DoubleComplex> c = ( i, j ) => In( i, j, lb, ub ) ? G( i, j ) : 0, r = ( i, j ) => c( i, j ).Real;
        Check.Close( Norm( m, n, r, true ), MatrixFunctions.OneNorm( A ) );
        Check.Close( Norm( m, n, r, false ), MatrixFunctions.InfinityNorm( A ) );
        Check.Close( Norm( m, n, r, true ), MatrixFunctions.OneNorm( F ), Ft );
        Check.Close( Norm( m, n, r, false ), MatrixFunctions.InfinityNorm( F ), Ft );
        Check.Close( Norm( m, n, c, true ), MatrixFunctions.OneNorm( C ) );
        Check.Close( Norm( m, n, c, false ), MatrixFunctions.InfinityNorm( C ) );
        Check.Close( Norm( m, n, c, true ), MatrixFunctions.OneNorm( FC ), Ft );
        Check.Close( Norm( m, n, c, false ), MatrixFunctions.InfinityNorm( FC ), Ft );
        // Only the square 5x5 shape goes on to the factorizations and conversions.
        if ( m != n ) continue;

        // The factorizations read the band through Diagonal(k): A·x = b gives x back.
        var x = new DoubleComplexVector( new DoubleComplex( 1, 2 ), -2, 3, new DoubleComplex( 0.5, -1 ), 2 );
        // x has five entries because only the 5x5 shape reaches this point. br is the real band
        // times the real part of x.
        DoubleVector xr = Re( x ), br = Re( Times( n, r, xr ) );
        DoubleComplexVector bc = Times( n, c, x );
        // Solving A·x = b must give back x to 1e-9 for the double types.
        Check.Close( xr, new DoubleBandFact( A ).Solve( br ), 1e-9 );
        Check.Close( xr, new FloatBandFact( F ).Solve( ToF( br ) ), Ft );
        Check.Close( x, new DoubleComplexBandFact( C ).Solve( bc ), 1e-9 );
        Check.Close( x, new FloatComplexBandFact( FC ).Solve( ToF( bc ) ), Ft );

        // Tridiagonal, symmetric and Hermitian band matrices made from a general band.
        var td = new DoubleTriDiagMatrix( A ); var ftd = new FloatTriDiagMatrix( F );
        // The tridiagonal keeps only |i-j| <= 1, so A's second superdiagonal (ub = 2) must not
        // appear in it.
        Expect( r, n, 1, ( i, j ) => td[i, j] ); Expect( r, n, 1, ( i, j ) => ftd[i, j], Ft );
        // The symmetric and Hermitian conversions take the upper band of the general matrix; each
        // element below the diagonal reads as the conjugate of its mirror (just the mirror for
        // real types).
        Func<int, int, DoubleComplex> up = ( i, j ) => i <= j ? c( i, j ) : NMathFunctions.Conj( c( j, i ) );
        // The checks below expect these to have half bandwidth ub, taken from A's upper bandwidth;
        // lb plays no part.
        var S = new DoubleSymBandMatrix( A ); var FS = new FloatSymBandMatrix( F );
        var H = new DoubleHermitianBandMatrix( C ); var FH = new FloatHermitianBandMatrix( FC );
        Expect( ( i, j ) => up( i, j ).Real, n, ub, ( i, j ) => S[i, j] );
        Expect( ( i, j ) => up( i, j ).Real, n, ub, ( i, j ) => FS[i, j], Ft );
        Expect( up, n, ub, ( i, j ) => H[i, j] ); Expect( up, n, ub, ( i, j ) => FH[i, j], Ft );
      }
    }

    [Fact]
    public void Symmetric_bands_index_solve_convert_compute_and_resize()
    {
      int n = 6, h = 2;
      var S = new DoubleSymBandMatrix( n, h ); var FS = new FloatSymBandMatrix( n, h );
      // Only the lower part of the band is written, yet Expect below requires (j,i) to read the
      // same value as (i,j).
      for ( int i = 0; i < n; ++i ) for ( int j = Math.Max( 0, i - h ); j <= i; ++j ) { S[i, j] = Sv( i, j ); FS[i, j] = (float)Sv( i, j ); }
      var M = new DoubleMatrix( n, n ); var FM = new FloatMatrix( n, n );
      var td = new DoubleTriDiagMatrix( n, n ); var ftd = new FloatTriDiagMatrix( n, n );
      for ( int i = 0; i < n; ++i )
        for ( int j = 0; j < n; ++j )
        {
          M[i, j] = i <= j ? Sv( i, j ) : -99; FM[i, j] = (float)M[i, j];   // the lower triangle is never read
          // The tridiagonal gets -5 below the diagonal and TriR above it. S3 and F3 must still
          // equal s3, which is symmetric, so the conversion takes the upper band.
          if ( Math.Abs( i - j ) <= 1 ) { td[i, j] = i <= j ? TriR( i, j ) : -5; ftd[i, j] = (float)td[i, j]; }
        }
      // s and s3 are lifted to complex so that they can be passed to Expect and Norm.
      Func<int, int, DoubleComplex> s = ( i, j ) => Sv( i, j ), s3 = ( i, j ) => TriR( i, j );
      var x = new DoubleVector( 1, -2, 3, 0, 2, -1 );
      // The dense product is limited to half bandwidth h so that b matches what S holds.
      DoubleVector b = Re( Times( n, ( i, j ) => In( i, j, h, h ) ? Sv( i, j ) : 0, x ) );
      var S3 = new DoubleSymBandMatrix( td ); var F3 = new FloatSymBandMatrix( ftd );
      // Implicit conversion from the float class to the double class.
      DoubleSymBandMatrix SF = FS;
      Expect( s, n, h, ( i, j ) => S[i, j] ); Expect( s, n, h, ( i, j ) => FS[i, j], Ft );
      Expect( s3, n, 1, ( i, j ) => S3[i, j] ); Expect( s3, n, 1, ( i, j ) => F3[i, j], Ft );
      // M is built with -99 below the diagonal. Its constructor with h must give a matrix equal to
      // S, so it reads only the upper band.
      Assert.True( new DoubleSymBandMatrix( M, h ) == S ); Assert.True( new FloatSymBandMatrix( FM, h ) == FS ); Assert.True( SF == S );
      // The first superdiagonal is Sv(t, t+1) = 1 + t + 2(t+1) = 3 + 3t, giving 3, 6, 9, 12, 15.
      // Diagonal(-1) and Diagonal(1) must both return it.
      var d1 = new DoubleVector( 3, 6, 9, 12, 15 );
      Check.Close( d1, S.Diagonal( -1 ) ); Check.Close( d1, FS.Diagonal( 1 ), Ft );
      Func<int, int, DoubleComplex> band = ( i, j ) => In( i, j, h, h ) ? s( i, j ) : 0;
      Check.Close( Norm( n, n, band, true ), MatrixFunctions.OneNorm( S ) ); Check.Close( Norm( n, n, band, false ), MatrixFunctions.InfinityNorm( S ) );
      Check.Close( Norm( n, n, band, true ), MatrixFunctions.OneNorm( FS ), Ft ); Check.Close( Norm( n, n, band, false ), MatrixFunctions.InfinityNorm( FS ), Ft );
      // The packed upper band is LAPACK's: the positive definite band factorization solves with it.
      Check.Close( x, new DoubleSymPDBandFact( S ).Solve( b ), 1e-9 ); Check.Close( x, new FloatSymPDBandFact( FS ).Solve( ToF( b ) ), Ft );
      // The string starts with the half bandwidth and then the order. Row 0 is Sv(0,0) = 20,
      // Sv(0,1) = 3 and Sv(0,2) = 5; row and column 5 are dropped.
      const string lead = "2 5x5 [ 20 3 5 0 0  3 21 6 8 0  5 6 22 9 11  0 8 9 23 12  0 0 11 12 24 ]";
      Assert.Equal( lead, S.LeadingSubmatrix( 5 ).ToString() ); Assert.Equal( lead, FS.LeadingSubmatrix( 5 ).ToString() );

      // Each result, once from the double and once from the float class.
      Func<int, int, DoubleComplex>[] want =
      {
        ( i, j ) => s( i, j ) + s3( i, j ), ( i, j ) => s3( i, j ) + s( i, j ), ( i, j ) => s( i, j ) - s3( i, j ), ( i, j ) => s3( i, j ) - s( i, j ),
        ( i, j ) => s( i, j ) * s3( i, j ), ( i, j ) => s3( i, j ) / s( i, j ), ( i, j ) => s( i, j ) + 3, ( i, j ) => 3 + s( i, j ),
        ( i, j ) => s( i, j ) - 3, ( i, j ) => 3 - s( i, j ), ( i, j ) => s( i, j ) * 3, ( i, j ) => 3 * s( i, j ),
        ( i, j ) => s( i, j ) / 4, ( i, j ) => 4 / s( i, j ), ( i, j ) => -s( i, j ), ( i, j ) => s( i, j ),
      };
      // Expected half bandwidth of each result. The element-wise product and quotient with S3 keep
      // only S3's band of 1, because outside it s3 is zero. Every other result keeps 2.
      int[] hbw = { 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
      DoubleSymBandMatrix[] dres =
      {
        S + S3, DoubleSymBandMatrix.Add( S3, S ), S - S3, DoubleSymBandMatrix.Subtract( S3, S ), S * S3, DoubleSymBandMatrix.Divide( S3, S ),
        S + 3, DoubleSymBandMatrix.Add( 3, S ), S - 3, DoubleSymBandMatrix.Subtract( 3, S ), DoubleSymBandMatrix.Multiply( S, 3 ), 3 * S,
        DoubleSymBandMatrix.Divide( S, 4 ), 4 / S, DoubleSymBandMatrix.Negate( S ), S.Transpose(),
      };
      FloatSymBandMatrix[] fres =
      {
        FloatSymBandMatrix.Add( FS, F3 ), F3 + FS, FloatSymBandMatrix.Subtract( FS, F3 ), F3 - FS, FloatSymBandMatrix.Multiply( FS, F3 ), F3 / FS,
        FloatSymBandMatrix.Add( FS, 3 ), 3 + FS, FloatSymBandMatrix.Subtract( FS, 3 ), 3 - FS, FS * 3, FloatSymBandMatrix.Multiply( 3, FS ),
        FS / 4, FloatSymBandMatrix.Divide( 4, FS ), -FS, FS.Transpose(),
      };
      // Both the double and the float results must have the expected half bandwidth and match
      // want[q] element by element.
      for ( int q = 0; q < want.Length; ++q )
      {
        Assert.Equal( hbw[q], dres[q].HalfBandwidth ); Assert.Equal( hbw[q], fres[q].HalfBandwidth );
        Expect( want[q], n, hbw[q], ( i, j ) => dres[q][i, j] ); Expect( want[q], n, hbw[q], ( i, j ) => fres[q][i, j], Ft );
      }

      // Resize keeps the leading part of each kept diagonal; new places are zero.
      var R = (DoubleSymBandMatrix)S.Clone(); var FR = (FloatSymBandMatrix)FS.Clone();
      // Growing to order 8 keeps half bandwidth 2; rows and columns 6 and 7 must read as zero.
      R.Resize( 8 ); FR.Resize( 8 );
      Func<int, int, DoubleComplex> kept = ( i, j ) => i < n && j < n ? s( i, j ) : 0;
      Expect( kept, 8, h, ( i, j ) => R[i, j] ); Expect( kept, 8, h, ( i, j ) => FR[i, j], Ft );
      // Order 7 with half bandwidth 3 adds a third diagonal of zeros, so R[0,3] is 0. FR shrinks
      // to order 5 and half bandwidth 1 and keeps s inside that band.
      R.Resize( 7, 3 ); FR.Resize( 5, 1 );
      Expect( ( i, j ) => Math.Abs( i - j ) < 3 ? kept( i, j ) : 0, 7, 3, ( i, j ) => R[i, j] ); Expect( s, 5, 1, ( i, j ) => FR[i, j], Ft );
    }

    /// <summary>
    /// Mirrors the symmetric test for the Hermitian classes. Scalars are complex here, and the
    /// transpose is checked against the conjugate, since it must equal hv(j,i).
    /// </summary>
    [Fact]
    public void Hermitian_bands_index_solve_convert_compute_and_resize()
    {
      int n = 6, h = 2;
      var H = new DoubleHermitianBandMatrix( n, h ); var FH = new FloatHermitianBandMatrix( n, h );
      // As in the symmetric test, only the lower part is written; Hv already gives the conjugate
      // there.
      for ( int i = 0; i < n; ++i ) for ( int j = Math.Max( 0, i - h ); j <= i; ++j ) { H[i, j] = Hv( i, j ); FH[i, j] = (FloatComplex)Hv( i, j ); }
      var M = new DoubleComplexMatrix( n, n ); var FM = new FloatComplexMatrix( n, n );
      // (-99, 7) fills the lower triangle of M, which the constructor must ignore, as the equality
      // checks at 564 require.
      for ( int i = 0; i < n; ++i ) for ( int j = 0; j < n; ++j ) { M[i, j] = i <= j ? Hv( i, j ) : new DoubleComplex( -99, 7 ); FM[i, j] = (FloatComplex)M[i, j]; }
      var td = new DoubleComplexTriDiagMatrix( n, n ); var ftd = new FloatComplexTriDiagMatrix( n, n );
      // Diagonal k of the order-6 tridiagonal has 6 - |k| elements, 5 for k = ±1.
      for ( int k = -1; k <= 1; ++k )
        for ( int t = 0; t < n - Math.Abs( k ); ++t )
        {
          DoubleComplex v = k < 0 ? -5 : Tri( t, t + k );   // the subdiagonal is never read
          td.Diagonal( k )[t] = v; ftd.Diagonal( k )[t] = (FloatComplex)v;
        }
      var x = new DoubleComplexVector( new DoubleComplex( 1, 1 ), -2, new DoubleComplex( 0, 3 ), 0, 2, new DoubleComplex( -1, 0.5 ) );
      // band limits Hv to half bandwidth h for the dense product and the norms.
      Func<int, int, DoubleComplex> hv = Hv, t3 = ( i, j ) => Tri( i, j ), band = ( i, j ) => In( i, j, h, h ) ? Hv( i, j ) : 0;
      DoubleComplexVector b = Times( n, band, x );
      // H3 and F3 must equal Tri, so they take the superdiagonal (i+1, 1) and read its conjugate
      // below.
      var H3 = new DoubleHermitianBandMatrix( td ); var F3 = new FloatHermitianBandMatrix( ftd );

      Expect( hv, n, h, ( i, j ) => H[i, j] ); Expect( hv, n, h, ( i, j ) => FH[i, j], Ft );
      Expect( t3, n, 1, ( i, j ) => H3[i, j] ); Expect( t3, n, 1, ( i, j ) => F3[i, j], Ft );
      Assert.True( new DoubleHermitianBandMatrix( M, h ) == H ); Assert.True( new FloatHermitianBandMatrix( FM, h ) == FH );
      Check.Close( Norm( n, n, band, true ), MatrixFunctions.OneNorm( H ) ); Check.Close( Norm( n, n, band, false ), MatrixFunctions.InfinityNorm( H ) );
      Check.Close( Norm( n, n, band, true ), MatrixFunctions.OneNorm( FH ), Ft ); Check.Close( Norm( n, n, band, false ), MatrixFunctions.InfinityNorm( FH ), Ft );
      Check.Close( x, new DoubleHermitianPDBandFact( H ).Solve( b ), 1e-9 );
      Check.Close( x, new FloatHermitianPDBandFact( FH ).Solve( ToF( b ) ), Ft );
      // Tri(0,1) = (1,1), Tri(1,0) = (1,-1) and Tri(1,2) = (2,1); the leading 1 is the half
      // bandwidth.
      const string lead = "1 3x3 [ (2,0) (1,1) (0,0)  (1,-1) (3,0) (2,1)  (0,0) (2,-1) (4,0) ]";
      Assert.Equal( lead, H3.LeadingSubmatrix( 3 ).ToString() ); Assert.Equal( lead, F3.LeadingSubmatrix( 3 ).ToString() );

      // Symmetric to Hermitian.
      var S3 = new DoubleSymBandMatrix( n, 1 ); var FS3 = new FloatSymBandMatrix( n, 1 );
      for ( int i = 0; i < n; ++i ) for ( int j = i; j <= Math.Min( i + 1, n - 1 ); ++j ) { S3[i, j] = 1 + i + 2 * j; FS3[i, j] = 1 + i + 2 * j; }
      // Implicit conversions; the Hermitian result must read the symmetric values with zero
      // imaginary parts.
      DoubleHermitianBandMatrix HS = S3; FloatHermitianBandMatrix FHS = FS3;
      Expect( ( i, j ) => S3[i, j], n, 1, ( i, j ) => HS[i, j] ); Expect( ( i, j ) => S3[i, j], n, 1, ( i, j ) => FHS[i, j], Ft );

      // Scalars act on the stored upper band; the lower band reads as its conjugate.
      DoubleComplex a = new DoubleComplex( 2, -1 ); FloatComplex fa = (FloatComplex)a;
      // For example, with a = (2,-1) and Hv(0,1) = (1, 1.5), H[0,1] of a·H is (3.5, 2) and H[1,0]
      // is its conjugate (3.5, -2), not a·Hv(1,0) = (0.5, -4). The diagonal becomes a·(20+i) and
      // is no longer real.
      Func<Func<DoubleComplex, DoubleComplex>, Func<int, int, DoubleComplex>> upper =
        f => ( i, j ) => i <= j ? f( Hv( i, j ) ) : NMathFunctions.Conj( f( Hv( j, i ) ) );
      Func<int, int, DoubleComplex>[] want =
      {
        ( i, j ) => hv( i, j ) + t3( i, j ), ( i, j ) => t3( i, j ) + hv( i, j ), ( i, j ) => hv( i, j ) - t3( i, j ), ( i, j ) => t3( i, j ) - hv( i, j ),
        ( i, j ) => hv( i, j ) * t3( i, j ), ( i, j ) => t3( i, j ) / hv( i, j ), upper( z => a * z ), upper( z => z * a ),
        upper( z => z / a ), upper( z => a / z ), ( i, j ) => -hv( i, j ), ( i, j ) => hv( j, i ),
      };
      // As for the symmetric classes, only the element-wise product and quotient with H3 narrow
      // the result to 1.
      int[] hbw = { 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2, 2 };
      DoubleHermitianBandMatrix[] dres =
      {
        H + H3, DoubleHermitianBandMatrix.Add( H3, H ), H - H3, DoubleHermitianBandMatrix.Subtract( H3, H ), H * H3, DoubleHermitianBandMatrix.Divide( H3, H ),
        DoubleHermitianBandMatrix.Multiply( a, H ), H * a, H / a, DoubleHermitianBandMatrix.Divide( a, H ), -H, H.Transpose(),
      };
      FloatHermitianBandMatrix[] fres =
      {
        FloatHermitianBandMatrix.Add( FH, F3 ), F3 + FH, FloatHermitianBandMatrix.Subtract( FH, F3 ), F3 - FH, FloatHermitianBandMatrix.Multiply( FH, F3 ), F3 / FH,
        fa * FH, FloatHermitianBandMatrix.Multiply( FH, fa ), FloatHermitianBandMatrix.Divide( FH, fa ), fa / FH, FloatHermitianBandMatrix.Negate( FH ), FH.Transpose(),
      };
      for ( int q = 0; q < want.Length; ++q )
      {
        Assert.Equal( hbw[q], dres[q].HalfBandwidth ); Assert.Equal( hbw[q], fres[q].HalfBandwidth );
        Expect( want[q], n, hbw[q], ( i, j ) => dres[q][i, j] ); Expect( want[q], n, hbw[q], ( i, j ) => fres[q][i, j], Ft );
      }

      // Diagonal made real in place, off the diagonal untouched; then resize.
      var R = (DoubleHermitianBandMatrix)H.Clone(); var FR = (FloatHermitianBandMatrix)FH.Clone();
      // Writing a complex value on the diagonal of each clone makes its diagonal not real, while H
      // and FH stay real.
      R[2, 2] = new DoubleComplex( 5, 3 ); FR[5, 5] = new FloatComplex( 5, 3 );
      Assert.True( H.IsDiagonalReal() && FH.IsDiagonalReal() ); Assert.False( R.IsDiagonalReal() || FR.IsDiagonalReal() );
      R.MakeDiagonalReal(); FR.MakeDiagonalReal();
      Assert.True( R.IsDiagonalReal() && FR.IsDiagonalReal() );
      // MakeDiagonalReal drops the imaginary part and keeps the real 5.
      Assert.Equal( new DoubleComplex( 5, 0 ), R[2, 2] ); Assert.Equal( new FloatComplex( 5, 0 ), FR[5, 5] );
      // This restores Hv(2,2) = 22 and Hv(5,5) = 25, so kept can be compared with Hv.
      R[2, 2] = 22; FR[5, 5] = 25;
      // R grows to order 8 with half bandwidth 2. FR becomes order 7 with half bandwidth 3, and
      // its new third diagonal must be zero.
      R.Resize( 8 ); FR.Resize( 7, 3 );
      Func<int, int, DoubleComplex> kept = ( i, j ) => i < n && j < n && Math.Abs( i - j ) <= h ? Hv( i, j ) : 0;
      Expect( kept, 8, h, ( i, j ) => R[i, j] ); Expect( kept, 7, 3, ( i, j ) => FR[i, j], Ft );
      // Shrinking both order and bandwidth keeps Hv inside the smaller band.
      R.Resize( 5, 1 ); FR.Resize( 5, 2 );
      Expect( hv, 5, 1, ( i, j ) => R[i, j] ); Expect( hv, 5, 2, ( i, j ) => FR[i, j], Ft );
    }

    [Fact]
    public void Errors_mismatched_sizes_non_square_writes_outside_the_band_and_bandwidths()
    {
      var S = new DoubleSymBandMatrix( 5, 2 ); var S1 = new DoubleSymBandMatrix( 5, 1 ); var S6 = new DoubleSymBandMatrix( 6, 1 );
      var FS = new FloatSymBandMatrix( 5, 2 ); var FS1 = new FloatSymBandMatrix( 5, 1 ); var FS6 = new FloatSymBandMatrix( 6, 1 );
      var H = new DoubleHermitianBandMatrix( 5, 2 ); var H1 = new DoubleHermitianBandMatrix( 5, 1 ); var H6 = new DoubleHermitianBandMatrix( 6, 1 );
      var FH = new FloatHermitianBandMatrix( 5, 2 ); var FH1 = new FloatHermitianBandMatrix( 5, 1 ); var FH6 = new FloatHermitianBandMatrix( 6, 1 );
      // GC.KeepAlive turns each operator expression into a call that a lambda body can hold. The
      // orders differ (5 and 6) in each case except the last division of each row. That division
      // has equal orders and half bandwidths 2 and 1, and it must still throw, although addition
      // with different half bandwidths succeeds above.
      Action[] mismatched =
      {
        () => GC.KeepAlive( S + S6 ), () => GC.KeepAlive( S - S6 ), () => GC.KeepAlive( S * S6 ), () => GC.KeepAlive( S1 / S6 ), () => GC.KeepAlive( S / S1 ),
        () => GC.KeepAlive( FS + FS6 ), () => GC.KeepAlive( FS - FS6 ), () => GC.KeepAlive( FS * FS6 ), () => GC.KeepAlive( FS1 / FS6 ), () => GC.KeepAlive( FS / FS1 ),
        () => GC.KeepAlive( H + H6 ), () => GC.KeepAlive( H - H6 ), () => GC.KeepAlive( H * H6 ), () => GC.KeepAlive( H1 / H6 ), () => GC.KeepAlive( H / H1 ),
        () => GC.KeepAlive( FH + FH6 ), () => GC.KeepAlive( FH - FH6 ), () => GC.KeepAlive( FH * FH6 ), () => GC.KeepAlive( FH1 / FH6 ), () => GC.KeepAlive( FH / FH1 ),
      };
      foreach ( Action act in mismatched ) Assert.Throws<MismatchedSizeException>( act );

      // Each dense, general band or tridiagonal source of size 5x6 or 6x5 must be rejected as not
      // square.
      Action[] notSquare =
      {
        () => new DoubleSymBandMatrix( new DoubleMatrix( 5, 6 ), 1 ), () => new DoubleSymBandMatrix( new DoubleBandMatrix( 5, 6, 1, 1 ) ),
        () => new FloatSymBandMatrix( new FloatMatrix( 5, 6 ), 1 ), () => new FloatSymBandMatrix( new FloatBandMatrix( 6, 5, 1, 1 ) ),
        () => new DoubleHermitianBandMatrix( new DoubleComplexMatrix( 5, 6 ), 1 ), () => new DoubleHermitianBandMatrix( new DoubleComplexBandMatrix( 5, 6, 1, 1 ) ),
        () => new FloatHermitianBandMatrix( new FloatComplexMatrix( 6, 5 ), 1 ), () => new FloatHermitianBandMatrix( new FloatComplexBandMatrix( 5, 6, 1, 1 ) ),
        () => new DoubleSymBandMatrix( new DoubleTriDiagMatrix( 5, 6 ) ), () => new FloatSymBandMatrix( new FloatTriDiagMatrix( 5, 6 ) ),
        () => new DoubleHermitianBandMatrix( new DoubleComplexTriDiagMatrix( 5, 6 ) ), () => new FloatHermitianBandMatrix( new FloatComplexTriDiagMatrix( 6, 5 ) ),
      };
      foreach ( Action act in notSquare ) Assert.Throws<MatrixNotSquareException>( act );

      // A zero may be written outside the band; anything else may not.
      S[0, 3] = 0; FS[4, 0] = 0; H[0, 4] = 0; FH[3, 0] = 0;
      // Writes outside the band must throw unless the value is zero, and the purely imaginary
      // (0,1) counts as nonzero.
      Action[] outside = { () => S[0, 3] = 1, () => FS[4, 0] = 1, () => H[0, 4] = new DoubleComplex( 0, 1 ), () => FH[3, 0] = 1 };
      foreach ( Action act in outside ) Assert.Throws<NonModifiableElementException>( act );

      // The general band cases have a negative bandwidth or order. In every symmetric and
      // Hermitian case here the order is at most twice the half bandwidth (4 with 2, 5 with 3, 6
      // with 3), while order 5 with half bandwidth 2 succeeds elsewhere. The 14-element vectors
      // are rejected for order 5 and half bandwidth 2.
      Action[] bandwidth =
      {
        () => new DoubleBandMatrix( 4, 4, -1, 1 ), () => new FloatBandMatrix( 4, 4, 1, -1 ), () => new DoubleComplexBandMatrix( -1, 4, 1, 1 ), () => new FloatComplexBandMatrix( 4, 4, -2, 0 ),
        () => new DoubleSymBandMatrix( 4, 2 ), () => new FloatSymBandMatrix( 4, 2 ), () => new DoubleHermitianBandMatrix( 4, 2 ), () => new FloatHermitianBandMatrix( 4, 2 ),
        () => new DoubleSymBandMatrix( new DoubleMatrix( 4, 4 ), 2 ), () => new FloatSymBandMatrix( new FloatMatrix( 4, 4 ), 2 ),
        () => new DoubleHermitianBandMatrix( new DoubleComplexMatrix( 4, 4 ), 2 ), () => new FloatHermitianBandMatrix( new FloatComplexMatrix( 4, 4 ), 2 ),
        () => new DoubleSymBandMatrix( new DoubleVector( 14 ), 5, 2 ), () => new FloatSymBandMatrix( new FloatVector( 14 ), 5, 2 ),
        () => new DoubleHermitianBandMatrix( new DoubleComplexVector( 14 ), 5, 2 ), () => new FloatHermitianBandMatrix( new FloatComplexVector( 14 ), 5, 2 ),
        () => S.Resize( 4 ), () => FS.Resize( 5, 3 ), () => H.LeadingSubmatrix( 4 ), () => FH.Resize( 6, 3 ),
      };
      foreach ( Action act in bandwidth ) Assert.Throws<InvalidArgumentException>( act );
      // The failed Resize and LeadingSubmatrix calls must leave the order and half bandwidth as
      // they were.
      Assert.Equal( 5, S.Order ); Assert.Equal( 2, FH.HalfBandwidth );
    }

    [Fact]
    public void Saved_restored_and_cloned_band_matrices_give_the_same_results()
    {
      int n = 5, lb = 1, ub = 2;
      var A = new DoubleBandMatrix( n, n, lb, ub ); var F = new FloatBandMatrix( n, n, lb, ub );
      var C = new DoubleComplexBandMatrix( n, n, lb, ub ); var FC = new FloatComplexBandMatrix( n, n, lb, ub );
      FillBand( n, n, lb, ub, ( k, t, z ) =>
      {
        A.Diagonal( k )[t] = z.Real; F.Diagonal( k )[t] = (float)z.Real; C.Diagonal( k )[t] = z; FC.Diagonal( k )[t] = (FloatComplex)z;
      } );
      var Ar = Check.Roundtrip( A ); var Fr = Check.Roundtrip( F ); var Cr = Check.Roundtrip( C ); var FCr = Check.Roundtrip( FC );
      var b = new DoubleVector( 1, 2, 3, 4, 5 );
      // Each copy must give the same solution as its original for the same right-hand side.
      Check.Close( new DoubleBandFact( A ).Solve( b ), new DoubleBandFact( Ar ).Solve( b ) );
      Check.Close( new FloatBandFact( F ).Solve( ToF( b ) ), new FloatBandFact( Fr ).Solve( ToF( b ) ) );
      Check.Close( new DoubleComplexBandFact( C ).Solve( b ), new DoubleComplexBandFact( Cr ).Solve( b ) );
      Check.Close( new FloatComplexBandFact( FC ).Solve( ToF( b ) ), new FloatComplexBandFact( FCr ).Solve( ToF( b ) ) );
      Check.Close( MatrixFunctions.InfinityNorm( C ), MatrixFunctions.InfinityNorm( Cr ) );
      // The bandwidths must survive Check.Roundtrip.
      Assert.Equal( lb, Ar.LowerBandwidth ); Assert.Equal( ub, FCr.UpperBandwidth );

      var S = new DoubleSymBandMatrix( 6, 2 ); var FS = new FloatSymBandMatrix( 6, 2 );
      var H = new DoubleHermitianBandMatrix( 6, 2 ); var FH = new FloatHermitianBandMatrix( 6, 2 );
      // This time only the upper part of the band is written; Hv(i,j) with i <= j is the stored
      // value.
      for ( int i = 0; i < 6; ++i )
        for ( int j = i; j <= Math.Min( i + 2, 5 ); ++j ) { S[i, j] = Sv( i, j ); FS[i, j] = (float)Sv( i, j ); H[i, j] = Hv( i, j ); FH[i, j] = (FloatComplex)Hv( i, j ); }
      var x = new DoubleVector( 1, -2, 3, 0, 2, -1 );
      // Both a round-tripped copy and a clone must compare equal to the original and give the same
      // norm and solution.
      foreach ( DoubleSymBandMatrix copy in new[] { Check.Roundtrip( S ), (DoubleSymBandMatrix)S.Clone() } )
      {
        Assert.True( copy == S ); Check.Close( MatrixFunctions.OneNorm( S ), MatrixFunctions.OneNorm( copy ) );
        Check.Close( new DoubleSymPDBandFact( S ).Solve( x ), new DoubleSymPDBandFact( copy ).Solve( x ) );
      }
      foreach ( FloatSymBandMatrix copy in new[] { Check.Roundtrip( FS ), (FloatSymBandMatrix)FS.Clone() } )
      {
        Assert.True( copy == FS ); Check.Close( MatrixFunctions.OneNorm( FS ), MatrixFunctions.OneNorm( copy ) );
        Check.Close( new FloatSymPDBandFact( FS ).Solve( ToF( x ) ), new FloatSymPDBandFact( copy ).Solve( ToF( x ) ) );
      }
      foreach ( DoubleHermitianBandMatrix copy in new[] { Check.Roundtrip( H ), (DoubleHermitianBandMatrix)H.Clone() } )
      {
        Assert.True( copy == H ); Check.Close( MatrixFunctions.OneNorm( H ), MatrixFunctions.OneNorm( copy ) );
        Check.Close( new DoubleHermitianPDBandFact( H ).Solve( x ), new DoubleHermitianPDBandFact( copy ).Solve( x ) );
      }
      foreach ( FloatHermitianBandMatrix copy in new[] { Check.Roundtrip( FH ), (FloatHermitianBandMatrix)FH.Clone() } )
      {
        Assert.True( copy == FH ); Check.Close( MatrixFunctions.OneNorm( FH ), MatrixFunctions.OneNorm( copy ) );
        FloatComplexVector fx = ToF( x );
        Check.Close( new FloatHermitianPDBandFact( FH ).Solve( fx ), new FloatHermitianPDBandFact( copy ).Solve( fx ) );
      }

      // A clone owns its data: writing to it leaves the original as it was.
      var Sc = (DoubleSymBandMatrix)S.Clone(); var FSc = (FloatSymBandMatrix)FS.Clone();
      var Hc = (DoubleHermitianBandMatrix)H.Clone(); var FHc = (FloatHermitianBandMatrix)FH.Clone();
      // Each clone gets -1 on its diagonal, which is why the != checks must hold.
      Sc[1, 1] = -1; FSc[1, 1] = -1; Hc[1, 1] = -1; FHc[1, 1] = -1;
      Assert.True( Sc != S && FSc != FS && Hc != H && FHc != FH );
      // 21 is Sv(1,1) = Hv(1,1) = 20 + 1, the original value.
      Assert.Equal( 21, S[1, 1] ); Assert.Equal( 21f, FS[1, 1] ); Assert.Equal( new DoubleComplex( 21, 0 ), H[1, 1] ); Assert.Equal( new FloatComplex( 21, 0 ), FH[1, 1] );
    }
  }
}
