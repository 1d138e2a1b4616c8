/*
 * Exercises the double and single precision symmetric and Hermitian packed matrix types by
 * comparing each result, element by element through the indexer, with a plain 3x3 array built from
 * the fixed samples a, c, h and k. Map and HMap turn one element function into such an expected
 * array, and the Same overloads check the shape and every element, so each arithmetic case is a
 * function paired with the matrix expression that should match it. Hermitian expectations apply
 * the function to the upper triangle and conjugate it into the lower one, which is what packed
 * storage gives when read back. Further tests cover size errors, bad packed lengths, and copies
 * that must equal their sources yet stay independent of them.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;
using DS = CenterSpace.NMath.Matrix.DoubleSymmetricMatrix;
using FS = CenterSpace.NMath.Matrix.FloatSymmetricMatrix;
using DH = CenterSpace.NMath.Matrix.DoubleHermitianMatrix;
using FH = CenterSpace.NMath.Matrix.FloatHermitianMatrix;

namespace Tests
{
  /// <summary>Symmetric and Hermitian packed matrices (issue 7, job 4).</summary>
  [Collection( Installed.Name )]
  public class SymmetricTests
  {
    /// <summary>
    /// Default tolerance for the single precision checks; a float result such as 6f/7f differs from
    /// the double 6.0/7.0 by far more than the 1e-10 used for doubles.
    /// </summary>
    const double FloatTol = 1e-4;

    // a is packed by upper columns as 1 2 3 4 5 6, c as 2 3 4 5 6 7.
    static readonly double[,] a = { { 1, 2, 4 }, { 2, 3, 5 }, { 4, 5, 6 } };
    /// <summary>
    /// Neither a nor c has a zero element, so the cases that divide by an element, such as x / y or
    /// 2 / x, stay finite.
    /// </summary>
    static readonly double[,] c = { { 2, 3, 5 }, { 3, 4, 6 }, { 5, 6, 7 } };

    static DoubleComplex Z( double re, double im ) { return new DoubleComplex( re, im ); }
    static FloatComplex FZ( float re, float im ) { return new FloatComplex( re, im ); }
    /// <summary>
    /// Conj flips the sign of the imaginary part; HMap uses it to fill the lower triangle, and the
    /// transpose check expects it on every element.
    /// </summary>
    static DoubleComplex Conj( DoubleComplex z ) { return new DoubleComplex( z.Real, -z.Imag ); }

    // h is packed by upper columns as 1, 2+i, 4, 3+2i, 5+3i, 6; k as 2, 1-i, 3, 2i, 1+i, 5.
    static readonly DoubleComplex[,] h = { { 1, Z( 2, 1 ), Z( 3, 2 ) }, { Z( 2, -1 ), 4, Z( 5, 3 ) }, { Z( 3, -2 ), Z( 5, -3 ), 6 } };
    /// <summary>
    /// No element of h or k is zero, so dividing by either stays finite, and both have a real
    /// diagonal.
    /// </summary>
    static readonly DoubleComplex[,] k = { { 2, Z( 1, -1 ), Z( 0, 2 ) }, { Z( 1, 1 ), 3, Z( 1, 1 ) }, { Z( 0, -2 ), Z( 1, -1 ), 5 } };

    /// <summary>
    /// f gets a[i,j] and c[i,j] at each position, so Map( ( x, y ) =&gt; x + y ) holds 4 + 5 = 9 at
    /// [0,2]; because f sees mirrored pairs, the result is symmetric as well.
    /// </summary>
    static double[,] Map( Func<double, double, double> f )
    {
      var r = new double[3, 3];
      for ( int i = 0; i < 3; ++i ) for ( int j = 0; j < 3; ++j ) r[i, j] = f( a[i, j], c[i, j] );
      return r;
    }

    // The stored upper triangle gets f; the lower one reads back as its conjugate.
    static DoubleComplex[,] HMap( Func<DoubleComplex, DoubleComplex, DoubleComplex> f )
    {
      var r = new DoubleComplex[3, 3];
      for ( int i = 0; i < 3; ++i )
        for ( int j = 0; j < 3; ++j )
          r[i, j] = i <= j ? f( h[i, j], k[i, j] ) : Conj( f( h[j, i], k[j, i] ) );
      return r;
    }

    /// <summary>
    /// The matrix must report Rows, Cols and Order all equal to the array's first dimension; then
    /// all n*n elements are read, so both the stored triangle and its mirror are checked.
    /// </summary>
    static void Same( double[,] e, DS m, double tol = 1e-10 )
    {
      int n = e.GetLength( 0 );
      Assert.Equal( new[] { n, n, n }, new[] { m.Rows, m.Cols, m.Order } );
      for ( int i = 0; i < n; ++i ) for ( int j = 0; j < n; ++j ) Check.Close( e[i, j], m[i, j], tol );
    }

    /// <summary>
    /// Reading the lower triangle here also checks that each mirrored element comes back
    /// conjugated.
    /// </summary>
    static void Same( DoubleComplex[,] e, DH m, double tol = 1e-10 )
    {
      int n = e.GetLength( 0 );
      Assert.Equal( new[] { n, n, n }, new[] { m.Rows, m.Cols, m.Order } );
      for ( int i = 0; i < n; ++i ) for ( int j = 0; j < n; ++j ) Check.Close( e[i, j], m[i, j], tol );
    }

    /// <summary>
    /// The expected values stay double; each float element is compared against them with the looser
    /// FloatTol unless a tolerance is passed.
    /// </summary>
    static void Same( double[,] e, FS m, double tol = FloatTol )
    {
      int n = e.GetLength( 0 );
      Assert.Equal( new[] { n, n, n }, new[] { m.Rows, m.Cols, m.Order } );
      for ( int i = 0; i < n; ++i ) for ( int j = 0; j < n; ++j ) Check.Close( e[i, j], m[i, j], tol );
    }

    static void Same( DoubleComplex[,] e, FH m, double tol = FloatTol )
    {
      int n = e.GetLength( 0 );
      Assert.Equal( new[] { n, n, n }, new[] { m.Rows, m.Cols, m.Order } );
      for ( int i = 0; i < n; ++i ) for ( int j = 0; j < n; ++j ) Check.Close( e[i, j], m[i, j], tol );
    }

    /// <summary>
    /// Every check runs on both precisions side by side, with the float matrix built from the same
    /// values.
    /// </summary>
    [Fact]
    public void Symmetric_matrices_mirror_pack_and_compute()
    {
      // From a general matrix only the upper triangle is read.
      var g = new DoubleMatrix( 3, 3 );
      var fg = new FloatMatrix( 3, 3 );
      // Below the diagonal g holds -9, a value absent from a, so any read of the lower triangle
      // during construction would show up in Same.
      for ( int i = 0; i < 3; ++i ) for ( int j = 0; j < 3; ++j ) { g[i, j] = i <= j ? a[i, j] : -9; fg[i, j] = (float)g[i, j]; }
      DS A = new DS( g );
      FS F = new FS( fg );
      Same( a, A );
      Same( a, F );
      // Casting the float matrix to the double type must keep all six packed values.
      Same( a, (DS)F );
      // DataVector holds [0,0], [0,1], [1,1], [0,2], [1,2], [2,2] in that order, which for a gives
      // 1 to 6.
      Check.Close( new DoubleVector( 1, 2, 3, 4, 5, 6 ), A.DataVector );
      Check.Close( new DoubleVector( 1, 2, 3, 4, 5, 6 ), F.DataVector );

      // From packed data, with and without the order; writing [i,j] shows at [j,i].
      DS C = new DS( new DoubleVector( 2, 3, 4, 5, 6, 7 ) );
      FS FC = new FS( new FloatVector( 2, 3, 4, 5, 6, 7 ) );
      Same( c, C );
      Same( c, FC );
      // Seven values with an explicit order of 3 are accepted; only the first six, n(n+1)/2 for n
      // = 3, reach the elements, as the comparison with c shows.
      Same( c, new DS( new DoubleVector( 2, 3, 4, 5, 6, 7, 0 ), 3 ) );
      Same( c, new FS( new FloatVector( 2, 3, 4, 5, 6, 7 ), 3 ) );
      DS W = new DS( 3 );
      FS FW = new FS( 3 );
      // Only the lower triangle, j <= i, is written; reading a back in full proves each write
      // landed in the slot its mirror shares.
      for ( int i = 0; i < 3; ++i ) for ( int j = 0; j <= i; ++j ) { W[i, j] = a[i, j]; FW[i, j] = (float)a[i, j]; }
      Same( a, W );
      Same( a, FW );
      Assert.True( W == A && FW == F && !( W != A ) && !( FW != F ) );
      // Equal matrices built in different ways must give equal hash codes.
      Assert.Equal( A.GetHashCode(), W.GetHashCode() );
      Assert.Equal( F.GetHashCode(), FW.GetHashCode() );
      // One write to the slot shared by [2,1] and [1,2] is enough to make W differ from A.
      W[2, 1] = 0; FW[2, 1] = 0;
      Assert.False( W == A || FW == F );

      // Element by element arithmetic, operators and static methods, Apply and Transpose.
      Func<double, double, double>[] f = {
        ( x, y ) => x + y, ( x, y ) => x + y, ( x, y ) => x - y, ( x, y ) => x - y,
        ( x, y ) => x * y, ( x, y ) => x * y, ( x, y ) => x / y, ( x, y ) => x / y,
        ( x, y ) => x + 2, ( x, y ) => x + 2, ( x, y ) => x + 2, ( x, y ) => x + 2,
        ( x, y ) => x - 2, ( x, y ) => x - 2, ( x, y ) => 2 - x, ( x, y ) => 2 - x,
        ( x, y ) => 2 * x, ( x, y ) => 2 * x, ( x, y ) => 2 * x, ( x, y ) => 2 * x,
        ( x, y ) => x / 2, ( x, y ) => x / 2, ( x, y ) => 2 / x, ( x, y ) => 2 / x,
        ( x, y ) => -x, ( x, y ) => -x, ( x, y ) => x, ( x, y ) => x,
        ( x, y ) => x * x, ( x, y ) => 3 * x, ( x, y ) => x - 2, ( x, y ) => x - y };
      // d and s pair with f by index, entry i against Map( f[i] ), so all three arrays must keep
      // the same order and length, 32 each. Products and quotients are element by element: A * C
      // at [0,2] is 4 * 5 = 20. +A and A.Transpose() both expect a unchanged, since a symmetric
      // matrix is its own transpose.
      DS[] d = {
        A + C, DS.Add( A, C ), A - C, DS.Subtract( A, C ),
        A * C, DS.Multiply( A, C ), A / C, DS.Divide( A, C ),
        A + 2, 2 + A, DS.Add( A, 2 ), DS.Add( 2, A ),
        A - 2, DS.Subtract( A, 2 ), 2 - A, DS.Subtract( 2, A ),
        A * 2, 2 * A, DS.Multiply( A, 2 ), DS.Multiply( 2, A ),
        A / 2, DS.Divide( A, 2 ), 2 / A, DS.Divide( 2, A ),
        -A, DS.Negate( A ), +A, A.Transpose(),
        A.Apply( x => x * x ), A.Apply( ( x, n ) => n * x, 3 ), A.Apply( ( x, y ) => x - y, 2.0 ), A.Apply( ( x, y ) => x - y, C ) };
      FS[] s = {
        F + FC, FS.Add( F, FC ), F - FC, FS.Subtract( F, FC ),
        F * FC, FS.Multiply( F, FC ), F / FC, FS.Divide( F, FC ),
        F + 2f, 2f + F, FS.Add( F, 2f ), FS.Add( 2f, F ),
        F - 2f, FS.Subtract( F, 2f ), 2f - F, FS.Subtract( 2f, F ),
        F * 2f, 2f * F, FS.Multiply( F, 2f ), FS.Multiply( 2f, F ),
        F / 2f, FS.Divide( F, 2f ), 2f / F, FS.Divide( 2f, F ),
        -F, FS.Negate( F ), +F, F.Transpose(),
        F.Apply( x => x * x ), F.Apply( ( x, n ) => n * x, 3 ), F.Apply( ( x, y ) => x - y, 2f ), F.Apply( ( x, y ) => x - y, FC ) };
      for ( int i = 0; i < f.Length; ++i )
      {
        // Double results are held to the default 1e-10, float ones to FloatTol.
        Same( Map( f[i] ), d[i] );
        Same( Map( f[i] ), s[i], FloatTol );
      }

      // ++ and -- work in place; Transform changes a (deep) clone only.
      DS I = (DS)A.Clone();
      FS FI = (FS)F.Clone();
      ++I; ++FI;
      Same( Map( ( x, y ) => x + 1 ), I );
      Same( Map( ( x, y ) => x + 1 ), FI );
      // One ++ and then two -- leave a net change of -1 on every element.
      --I; --I; --FI; --FI;
      Same( Map( ( x, y ) => x - 1 ), I );
      Same( Map( ( x, y ) => x - 1 ), FI );
      DS T = (DS)A.Clone();
      FS FT = (FS)F.Clone();
      // Transform works in place, so the four calls compose: square, times 3, minus 2, then divide
      // by C element by element. At [0,0]: 1, 1, 3, 1, then 1 / 2 = 0.5, matching (3 * 1 * 1 - 2)
      // / 2.
      T.Transform( x => x * x ); T.Transform( ( x, n ) => n * x, 3 ); T.Transform( ( x, y ) => x - y, 2.0 ); T.Transform( ( x, y ) => x / y, C );
      FT.Transform( x => x * x ); FT.Transform( ( x, n ) => n * x, 3 ); FT.Transform( ( x, y ) => x - y, 2f ); FT.Transform( ( x, y ) => x / y, FC );
      Same( Map( ( x, y ) => ( 3 * x * x - 2 ) / y ), T );
      Same( Map( ( x, y ) => ( 3 * x * x - 2 ) / y ), FT, FloatTol );
      // A and F still equal a after all the in-place work on their clones, so Clone copies the
      // packed data.
      Same( a, A );
      Same( a, F );

      // The row function sees whole rows.
      Check.Close( new DoubleVector( 421, 532, 654 ), A.Apply( v => v[0] + 10 * v[1] + 100 * v[2] ) );
      Check.Close( new DoubleVector( 421, 532, 654 ), F.Apply( v => v[0] + 10 * v[1] + 100 * v[2] ), FloatTol );

      // Leading block, resizing, shared and deepened storage, text.
      var lead = new double[,] { { 1, 2 }, { 2, 3 } };
      Same( lead, A.LeadingSubmatrix( 2 ) );
      Same( lead, F.LeadingSubmatrix( 2 ) );
      // Growing to order 4 keeps the old triangle and fills the new row and column with zeros; the
      // single write at [3,1] is expected at [1,3] as well.
      var grown = new double[,] { { 1, 2, 4, 0 }, { 2, 3, 5, 8 }, { 4, 5, 6, 0 }, { 0, 8, 0, 0 } };
      DS R = (DS)A.Clone();
      FS FR = (FS)F.Clone();
      R.Resize( 4 ); FR.Resize( 4 );
      R[3, 1] = 8; FR[3, 1] = 8;
      Same( grown, R );
      Same( grown, FR );
      // Shrinking to order 2 keeps the leading block, so R must match LeadingSubmatrix( 2 ).
      R.Resize( 2 ); FR.Resize( 2 );
      Same( lead, R );
      Same( lead, FR );
      // Sh shares R's storage, so its write at [0,1] shows in R at the mirror [1,0]. After
      // DeepenThisCopy, Sh has its own data, and its next write leaves R at 7.
      DS Sh = R.ShallowCopy();
      FS FSh = FR.ShallowCopy();
      Sh[0, 1] = 7; FSh[0, 1] = 7;
      Assert.Equal( 7, R[1, 0] );
      Assert.Equal( 7, FR[1, 0] );
      Sh.DeepenThisCopy(); FSh.DeepenThisCopy();
      Sh[0, 1] = 2; FSh[0, 1] = 2;
      Assert.Equal( 7, R[1, 0] );
      Assert.Equal( 7, FR[1, 0] );
      // ToString gives the size, then the rows in order with two spaces between rows; the format
      // string applies to each element, so 1 prints as 01.
      Assert.Equal( "2x2 [ 1 2  2 3 ]", A.LeadingSubmatrix( 2 ).ToString() );
      Assert.Equal( "2x2 [ 1 2  2 3 ]", F.LeadingSubmatrix( 2 ).ToString() );
      Assert.Equal( "2x2 [ 01 07  07 03 ]", R.ToString( "00" ) );
      Assert.Equal( "2x2 [ 01 07  07 03 ]", FR.ToString( "00" ) );
    }

    /// <summary>
    /// Follows the symmetric test for the complex types; every expected array comes from h or from
    /// HMap, so lower entries are always expected conjugated.
    /// </summary>
    [Fact]
    public void Hermitian_matrices_conjugate_pack_and_compute()
    {
      // From a general matrix only the upper triangle is read.
      var g = new DoubleComplexMatrix( 3, 3 );
      var fg = new FloatComplexMatrix( 3, 3 );
      for ( int i = 0; i < 3; ++i )
        for ( int j = 0; j < 3; ++j ) { g[i, j] = i <= j ? h[i, j] : Z( -9, 9 ); fg[i, j] = (FloatComplex)g[i, j]; }
      DH H = new DH( g );
      FH F = new FH( fg );
      Same( h, H );
      Same( h, F );
      Same( h, (DH)F );
      var packed = new DoubleComplexVector( 1, Z( 2, 1 ), 4, Z( 3, 2 ), Z( 5, 3 ), 6 );
      Check.Close( packed, H.DataVector );
      Check.Close( packed, F.DataVector );

      // From packed data, with and without the order; writing [i,j] shows conjugated at [j,i].
      DH K = new DH( new DoubleComplexVector( 2, Z( 1, -1 ), 3, Z( 0, 2 ), Z( 1, 1 ), 5 ) );
      FH FK = new FH( new FloatComplexVector( 2, FZ( 1, -1 ), 3, FZ( 0, 2 ), FZ( 1, 1 ), 5 ) );
      Same( HMap( ( x, y ) => y ), K );
      Same( HMap( ( x, y ) => y ), FK );
      Same( HMap( ( x, y ) => y ), new DH( new DoubleComplexVector( 2, Z( 1, -1 ), 3, Z( 0, 2 ), Z( 1, 1 ), 5, 0 ), 3 ) );
      // The data vector of FK is reused as the packed data of another float matrix, this time with
      // the order given.
      Same( HMap( ( x, y ) => y ), new FH( FK.DataVector, 3 ) );
      DH W = new DH( 3 );
      FH FW = new FH( 3 );
      // The lower triangle is written with h's lower values, the conjugates of the upper ones, so
      // reading h back shows each write was stored conjugated.
      for ( int i = 0; i < 3; ++i ) for ( int j = 0; j <= i; ++j ) { W[i, j] = h[i, j]; FW[i, j] = (FloatComplex)h[i, j]; }
      Same( h, W );
      Same( h, FW );
      Assert.True( W == H && FW == F && !( W != H ) && !( FW != F ) );
      Assert.Equal( H.GetHashCode(), W.GetHashCode() );
      Assert.Equal( F.GetHashCode(), FW.GetHashCode() );
      W[2, 1] = 0; FW[2, 1] = 0;
      Assert.False( W == H || FW == F );

      // The diagonal is made real in the packed storage; the transpose is the conjugate.
      DH M = (DH)H.Clone();
      FH FM = (FH)F.Clone();
      // The diagonal gets imaginary parts 7 and -1; MakeDiagonalReal must drop them and keep 4 and
      // 6, since the result has to equal h again.
      M[1, 1] = Z( 4, 7 ); M[2, 2] = Z( 6, -1 ); FM[1, 1] = FZ( 4, 7 ); FM[2, 2] = FZ( 6, -1 );
      M.MakeDiagonalReal(); FM.MakeDiagonalReal();
      Same( h, M );
      Same( h, FM );
      // Transpose must conjugate each element: [0,1] becomes conj(2+i) = 2-i, which was the value
      // at [1,0].
      Same( HMap( ( x, y ) => Conj( x ) ), H.Transpose() );
      Same( HMap( ( x, y ) => Conj( x ) ), F.Transpose() );

      // Element by element arithmetic with matrices and complex scalars.
      DoubleComplex z = Z( 1, 2 );
      FloatComplex fz = FZ( 1, 2 );
      // 19 functions, paired by index with d and s. Since z = 1+2i is complex, the expected
      // diagonal of H * z is complex too, for example 1 * z at [0,0].
      Func<DoubleComplex, DoubleComplex, DoubleComplex>[] f = {
        ( x, y ) => x + y, ( x, y ) => x + y, ( x, y ) => x - y, ( x, y ) => x - y,
        ( x, y ) => x * y, ( x, y ) => x * y, ( x, y ) => x / y, ( x, y ) => x / y,
        ( x, y ) => x * z, ( x, y ) => x * z, ( x, y ) => x * z, ( x, y ) => x * z,
        ( x, y ) => x / z, ( x, y ) => x / z, ( x, y ) => z / x, ( x, y ) => z / x,
        ( x, y ) => -x, ( x, y ) => -x, ( x, y ) => x };
      DH[] d = {
        H + K, DH.Add( H, K ), H - K, DH.Subtract( H, K ),
        H * K, DH.Multiply( H, K ), H / K, DH.Divide( H, K ),
        H * z, z * H, DH.Multiply( H, z ), DH.Multiply( z, H ),
        H / z, DH.Divide( H, z ), z / H, DH.Divide( z, H ),
        -H, DH.Negate( H ), +H };
      FH[] s = {
        F + FK, FH.Add( F, FK ), F - FK, FH.Subtract( F, FK ),
        F * FK, FH.Multiply( F, FK ), F / FK, FH.Divide( F, FK ),
        F * fz, fz * F, FH.Multiply( F, fz ), FH.Multiply( fz, F ),
        F / fz, FH.Divide( F, fz ), fz / F, FH.Divide( fz, F ),
        -F, FH.Negate( F ), +F };
      for ( int i = 0; i < f.Length; ++i )
      {
        Same( HMap( f[i] ), d[i] );
        Same( HMap( f[i] ), s[i], FloatTol );
      }
      // Only the single precision class adds and subtracts scalars.
      Func<DoubleComplex, DoubleComplex, DoubleComplex>[] f2 = {
        ( x, y ) => x + z, ( x, y ) => x + z, ( x, y ) => x + z, ( x, y ) => x + z,
        ( x, y ) => x - z, ( x, y ) => x - z, ( x, y ) => z - x, ( x, y ) => z - x };
      FH[] s2 = { F + fz, fz + F, FH.Add( F, fz ), FH.Add( fz, F ), F - fz, FH.Subtract( F, fz ), fz - F, FH.Subtract( fz, F ) };
      for ( int i = 0; i < f2.Length; ++i ) Same( HMap( f2[i] ), s2[i], FloatTol );

      // A symmetric matrix widens to a Hermitian one.
      Same( HMap( ( x, y ) => x.Real ), (DH)new DS( new DoubleVector( 1, 2, 4, 3, 5, 6 ) ) );
      Same( HMap( ( x, y ) => x.Real ), (FH)new FS( new FloatVector( 1, 2, 4, 3, 5, 6 ) ) );

      // Leading block, resizing, shared and deepened storage, text.
      var lead = new DoubleComplex[,] { { 1, Z( 2, 1 ) }, { Z( 2, -1 ), 4 } };
      Same( lead, H.LeadingSubmatrix( 2 ) );
      Same( lead, F.LeadingSubmatrix( 2 ) );
      var grown = new DoubleComplex[4, 4];
      for ( int i = 0; i < 3; ++i ) for ( int j = 0; j < 3; ++j ) grown[i, j] = h[i, j];
      // After growing, only [3,0] is written; its conjugate 7-i is expected at [0,3], and the rest
      // of the new row and column stays zero.
      grown[3, 0] = Z( 7, 1 ); grown[0, 3] = Z( 7, -1 );
      DH R = (DH)H.Clone();
      FH FR = (FH)F.Clone();
      R.Resize( 4 ); FR.Resize( 4 );
      R[3, 0] = Z( 7, 1 ); FR[3, 0] = FZ( 7, 1 );
      Same( grown, R );
      Same( grown, FR );
      R.Resize( 2 ); FR.Resize( 2 );
      Same( lead, R );
      Same( lead, FR );
      DH Sh = R.ShallowCopy();
      FH FSh = FR.ShallowCopy();
      // The write at [1,0] lands in the packed slot of [0,1], so R reads it back as 8-3i; after
      // DeepenThisCopy, writing 0 there leaves R unchanged.
      Sh[1, 0] = Z( 8, 3 ); FSh[1, 0] = FZ( 8, 3 );
      Check.Close( Z( 8, -3 ), R[0, 1] );
      Check.Close( Z( 8, -3 ), FR[0, 1] );
      Sh.DeepenThisCopy(); FSh.DeepenThisCopy();
      Sh[1, 0] = 0; FSh[1, 0] = 0;
      Check.Close( Z( 8, -3 ), R[0, 1] );
      Check.Close( Z( 8, -3 ), FR[0, 1] );
      // Complex elements print as (real,imaginary); with "00" both parts are padded and the sign
      // stays in front, as in (08,-03).
      Assert.Equal( "2x2 [ (1,0) (2,1)  (2,-1) (4,0) ]", H.LeadingSubmatrix( 2 ).ToString() );
      Assert.Equal( "2x2 [ (1,0) (2,1)  (2,-1) (4,0) ]", F.LeadingSubmatrix( 2 ).ToString() );
      Assert.Equal( "2x2 [ (01,00) (08,-03)  (08,03) (04,00) ]", R.ToString( "00" ) );
      Assert.Equal( "2x2 [ (01,00) (08,-03)  (08,03) (04,00) ]", FR.ToString( "00" ) );
    }

    /// <summary>
    /// Each of the twenty actions combines an order 3 matrix with an order 2 one and must throw
    /// MismatchedSizeException. The discard assignment lets a bare operator expression serve as the
    /// lambda's statement.
    /// </summary>
    [Fact]
    public void Mismatched_orders_throw()
    {
      DS A = new DS( 3 ), A2 = new DS( 2 );
      FS F = new FS( 3 ), F2 = new FS( 2 );
      DH H = new DH( 3 ), H2 = new DH( 2 );
      FH G = new FH( 3 ), G2 = new FH( 2 );
      Action[] acts = {
        () => _ = A + A2, () => _ = A - A2, () => _ = A * A2, () => _ = A / A2,
        () => A.Apply( ( x, y ) => x, A2 ), () => A.Transform( ( x, y ) => x, A2 ),
        () => _ = F + F2, () => _ = F - F2, () => _ = F * F2, () => _ = F / F2,
        () => F.Apply( ( x, y ) => x, F2 ), () => F.Transform( ( x, y ) => x, F2 ),
        () => _ = H + H2, () => _ = H - H2, () => _ = H * H2, () => _ = H / H2,
        () => _ = G + G2, () => _ = G - G2, () => _ = G * G2, () => _ = G / G2 };
      foreach ( Action act in acts ) Assert.Throws<MismatchedSizeException>( act );
    }

    /// <summary>
    /// Both kinds of constructor report a bad shape as MatrixNotSquareException: a 2x3 or 3x2
    /// general matrix, or packed data whose length fits no order.
    /// </summary>
    [Fact]
    public void Non_square_matrices_and_untriangular_lengths_throw()
    {
      Action[] acts = {
        () => new DS( new DoubleMatrix( 2, 3 ) ), () => new FS( new FloatMatrix( 3, 2 ) ),
        () => new DH( new DoubleComplexMatrix( 2, 3 ) ), () => new FH( new FloatComplexMatrix( 3, 2 ) ),
        // 5 is no n(n+1)/2, and too short for order 3.
        () => new DS( new DoubleVector( 5 ) ), () => new FS( new FloatVector( 5 ) ),
        () => new DH( new DoubleComplexVector( 5 ) ), () => new FH( new FloatComplexVector( 5 ) ),
        () => new DS( new DoubleVector( 5 ), 3 ), () => new FS( new FloatVector( 5 ), 3 ),
        () => new DH( new DoubleComplexVector( 5 ), 3 ), () => new FH( new FloatComplexVector( 5 ), 3 ) };
      foreach ( Action act in acts ) Assert.Throws<MatrixNotSquareException>( act );
    }

    [Fact]
    public void Restored_and_cloned_matrices_match_the_original()
    {
      DS A = new DS( new DoubleVector( 1, 2, 3, 4, 5, 6 ) ), C = new DS( new DoubleVector( 2, 3, 4, 5, 6, 7 ) );
      FS F = new FS( new FloatVector( 1, 2, 3, 4, 5, 6 ) ), FC = new FS( new FloatVector( 2, 3, 4, 5, 6, 7 ) );
      DH H = new DH( new DoubleComplexVector( 1, Z( 2, 1 ), 4, Z( 3, 2 ), Z( 5, 3 ), 6 ) );
      FH G = new FH( new FloatComplexVector( 1, FZ( 2, 1 ), 4, FZ( 3, 2 ), FZ( 5, 3 ), 6 ) );
      // Built over vectors longer than the order needs: the whole vector is saved and read back.
      Assert.True( Check.Roundtrip( new DS( new DoubleVector( 1, 2, 3, 4, 5, 6, 7 ), 3 ) ) == new DS( new DoubleVector( 1, 2, 3, 4, 5, 6, 7 ), 3 ) );
      Assert.True( Check.Roundtrip( new FS( new FloatVector( 1, 2, 3, 4, 5, 6, 7 ), 3 ) ) == new FS( new FloatVector( 1, 2, 3, 4, 5, 6, 7 ), 3 ) );
      // Each pass takes one restored and one cloned copy. Equality, hash and the product with C
      // must match A, and writing 9 at x[0,1] must leave A[1,0] at 2, so neither copy shares A's
      // storage.
      foreach ( DS x in new[] { Check.Roundtrip( A ), (DS)A.Clone() } )
      {
        Same( a, x );
        Assert.True( x == A && x.GetHashCode() == A.GetHashCode() && x * C == A * C );
        x[0, 1] = 9;
        Assert.Equal( 2, A[1, 0] );
      }
      foreach ( FS x in new[] { Check.Roundtrip( F ), (FS)F.Clone() } )
      {
        Same( a, x );
        Assert.True( x == F && x.GetHashCode() == F.GetHashCode() && x * FC == F * FC );
        x[0, 1] = 9;
        Assert.Equal( 2, F[1, 0] );
      }
      foreach ( DH x in new[] { Check.Roundtrip( H ), (DH)H.Clone() } )
      {
        Same( h, x );
        // Hermitian copies are also compared through their transposes; the write of 9 at x[0,1]
        // must not reach H[1,0], which stays 2-i.
        Assert.True( x == H && x.GetHashCode() == H.GetHashCode() && x.Transpose() == H.Transpose() );
        x[0, 1] = 9;
        Check.Close( Z( 2, -1 ), H[1, 0] );
      }
      foreach ( FH x in new[] { Check.Roundtrip( G ), (FH)G.Clone() } )
      {
        Same( h, x );
        Assert.True( x == G && x.GetHashCode() == G.GetHashCode() && x.Transpose() == G.Transpose() );
        x[0, 1] = 9;
        Check.Close( Z( 2, -1 ), G[1, 0] );
      }
    }
  }
}
