/*
 * Tests the upper and lower triangular matrix types for double, float, double complex and float
 * complex elements with xUnit facts. Small generator functions over fixed tables fill general
 * matrices and packed vectors, which the constructors under test turn into triangular matrices. A
 * G overload wraps each result as a Tri view so that one checker, Is, can compare it entry by
 * entry against its generator, with zeros expected off the triangle. Ops extends that check to six
 * arithmetic expressions. The remaining facts cover size-mismatch and bad-vector exceptions,
 * writes outside the triangle, and restored or cloned copies.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using Xunit;
using DU = CenterSpace.NMath.Matrix.DoubleUpperTriMatrix;
using DL = CenterSpace.NMath.Matrix.DoubleLowerTriMatrix;
using FU = CenterSpace.NMath.Matrix.FloatUpperTriMatrix;
using FL = CenterSpace.NMath.Matrix.FloatLowerTriMatrix;
using CU = CenterSpace.NMath.Matrix.DoubleComplexUpperTriMatrix;
using CL = CenterSpace.NMath.Matrix.DoubleComplexLowerTriMatrix;
using FCU = CenterSpace.NMath.Matrix.FloatComplexUpperTriMatrix;
using FCL = CenterSpace.NMath.Matrix.FloatComplexLowerTriMatrix;

namespace Tests
{
  /// <summary>
  /// Job 3: the upper and lower triangular matrices of every precision. A is the full matrix
  /// [1 2 3; 4 5 6; 7 8 9] (complex: A(i,j) + i*A(j,i)); B comes from the packed vector
  /// 2..7, which both packings (upper by columns, lower by rows) read as the triangles of the
  /// symmetric [2 3 5; 3 4 6; 5 6 7] (complex: the imaginary parts below, real on the diagonal).
  /// </summary>
  [Collection( Installed.Name )]
  public class TriangularTests
  {
    /// <summary>
    /// The source for every full-matrix construction; its triangles are distinct from b's, so a
    /// test that passes a or b to the wrong constructor fails.
    /// </summary>
    static readonly double[,] a = { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } };
    static readonly double[,] b = { { 2, 3, 5 }, { 3, 4, 6 }, { 5, 6, 7 } };
    /// <summary>
    /// Imaginary parts for Cb. It is symmetric, so Cb is complex symmetric rather than Hermitian;
    /// for example Cb(1,0) = Cb(0,1) = 3 - 1i.
    /// </summary>
    static readonly double[,] bi = { { 0, -1, -2 }, { -1, 0, 3 }, { -2, 3, 0 } };
    /// <summary>
    /// Generators take (row, column) and return DoubleComplex, so one signature serves all four
    /// element types; the real builders keep only the real part.
    /// </summary>
    static DoubleComplex Ra( int i, int j ) { return a[i, j]; }
    static DoubleComplex Rb( int i, int j ) { return b[i, j]; }
    /// <summary>
    /// Pairs each entry with its mirror, so Ca(0,1) = 2 + 4i and Ca(1,0) = 4 + 2i. This makes the
    /// upper and lower triangles, and their transposes, distinguishable.
    /// </summary>
    static DoubleComplex Ca( int i, int j ) { return new DoubleComplex( a[i, j], a[j, i] ); }
    static DoubleComplex Cb( int i, int j ) { return new DoubleComplex( b[i, j], bi[i, j] ); }
    /// <summary>
    /// Gives rows 1..4, 11..14 and 21..24. Built with order 2, the expected triangle is [1 2; 0
    /// 12].
    /// </summary>
    static DoubleComplex Wide( int i, int j ) { return 10 * i + j + 1; }  // for a 3x4 source
    /// <summary>
    /// Length 6 is the packed size for order 3. Read by columns for upper, (0,0)=2, (0,1)=3,
    /// (1,1)=4, (0,2)=5, (1,2)=6, (2,2)=7, which is b's upper triangle; read by rows for lower, it
    /// gives b's lower triangle.
    /// </summary>
    static double[] Bv = { 2, 3, 4, 5, 6, 7 };
    /// <summary>
    /// The complex packed data, in the same order as Bv, with the imaginary parts of bi at the
    /// off-diagonal positions. For example, the fifth entry lands at (1,2) upper or (2,1) lower,
    /// and is 6 + 3i either way.
    /// </summary>
    static DoubleComplex[] Cbv = { new DoubleComplex( 2, 0 ), new DoubleComplex( 3, -1 ), new DoubleComplex( 4, 0 ),
                                   new DoubleComplex( 5, -2 ), new DoubleComplex( 6, 3 ), new DoubleComplex( 7, 0 ) };

    // General matrices and packed vectors of each element type.
    static DoubleMatrix Dm( int r, int c, Func<int, int, DoubleComplex> f ) { var m = new DoubleMatrix( r, c ); for ( int i = 0; i < r; ++i ) for ( int j = 0; j < c; ++j ) m[i, j] = f( i, j ).Real; return m; }
    /// <summary>
    /// Fm and FCm narrow each generated value to single precision, which is why the float checks
    /// use the looser tolerance ft.
    /// </summary>
    static FloatMatrix Fm( int r, int c, Func<int, int, DoubleComplex> f ) { var m = new FloatMatrix( r, c ); for ( int i = 0; i < r; ++i ) for ( int j = 0; j < c; ++j ) m[i, j] = (float)f( i, j ).Real; return m; }
    static DoubleComplexMatrix Cm( int r, int c, Func<int, int, DoubleComplex> f ) { var m = new DoubleComplexMatrix( r, c ); for ( int i = 0; i < r; ++i ) for ( int j = 0; j < c; ++j ) m[i, j] = f( i, j ); return m; }
    static FloatComplexMatrix FCm( int r, int c, Func<int, int, DoubleComplex> f ) { var m = new FloatComplexMatrix( r, c ); for ( int i = 0; i < r; ++i ) for ( int j = 0; j < c; ++j ) m[i, j] = (FloatComplex)f( i, j ); return m; }
    static FloatVector Fv( double[] d ) { return new FloatVector( Array.ConvertAll( d, x => (float)x ) ); }
    static FloatComplexVector FCv( DoubleComplex[] d ) { return new FloatComplexVector( Array.ConvertAll( d, x => (FloatComplex)x ) ); }

    /// <summary>A triangular matrix as the tests read it: its order and its indexer.</summary>
    class Tri { public int Order; public Func<int, int, DoubleComplex> At; }
    /// <summary>
    /// The G overloads differ only in parameter type; each captures its matrix in a lambda, so the
    /// Tri reads live values and does not hold a snapshot. FloatComplexLowerTriMatrix has no
    /// overload and is read after conversion to CL.
    /// </summary>
    static Tri G( DU m ) { return new Tri { Order = m.Order, At = ( i, j ) => m[i, j] }; }
    static Tri G( DL m ) { return new Tri { Order = m.Order, At = ( i, j ) => m[i, j] }; }
    static Tri G( FU m ) { return new Tri { Order = m.Order, At = ( i, j ) => m[i, j] }; }
    static Tri G( FL m ) { return new Tri { Order = m.Order, At = ( i, j ) => m[i, j] }; }
    static Tri G( CU m ) { return new Tri { Order = m.Order, At = ( i, j ) => m[i, j] }; }
    static Tri G( CL m ) { return new Tri { Order = m.Order, At = ( i, j ) => m[i, j] }; }
    static Tri G( FCU m ) { return new Tri { Order = m.Order, At = ( i, j ) => m[i, j] }; }

    /// <summary>m is the upper (or lower) triangle of f, of order n, and zero elsewhere.</summary>
    static void Is( bool upper, Tri m, Func<int, int, DoubleComplex> f, double tol, int n = 3 )
    {
      // The order is checked before the loops, so a matrix of the wrong size fails here instead of
      // on an index.
      Assert.Equal( n, m.Order );
      // All n*n entries are visited, so entries outside the triangle must read as exactly 0 within
      // tol, whatever f returns there.
      for ( int i = 0; i < n; ++i )
        for ( int j = 0; j < n; ++j )
          Check.Close( ( upper ? i <= j : i >= j ) ? f( i, j ) : 0, m.At( i, j ), tol );
    }

    /// <summary>The six operator and static-method expressions of the job test, elementwise on the stored triangle.</summary>
    static void Ops( bool upper, double tol, Func<int, int, DoubleComplex> x, Func<int, int, DoubleComplex> y, params Tri[] got )
    {
      // Each lambda mirrors one expression built at the call site, in the same order as the got
      // arguments; the pairing is by position. For example, the first at (0,0) with p=1 and q=2
      // gives (3)(-1)/2 = -1.5.
      Func<DoubleComplex, DoubleComplex, DoubleComplex>[] want =
      {
        ( p, q ) => ( p + q ) * ( p - q ) / q,
        ( p, q ) => ( ( 2 + p ) * 3 - 1 ) / 2,
        ( p, q ) => 2 * ( p + 1 ) + -( 4 - p ) + 5 / p,
        ( p, q ) => ( p + q ) * 2 / q - -p,
        ( p, q ) => ( 3 + ( 8 - p * q ) ) / 2,
        ( p, q ) => 5 / ( 2 * ( p - 1 ) + 1 ),
      };
      // Guards the positional pairing: one missing or extra expression fails here instead of being
      // compared against the wrong formula.
      Assert.Equal( want.Length, got.Length );
      // The lambda reads want[k] when Is calls it, which happens before k advances, so each check
      // uses its own formula.
      for ( int k = 0; k < want.Length; ++k )
        Is( upper, got[k], ( i, j ) => want[k]( x( i, j ), y( i, j ) ), tol );
    }

    /// <summary>
    /// Expected values for Transpose: entry (i,j) of the result is f(j,i).
    /// </summary>
    static Func<int, int, DoubleComplex> T( Func<int, int, DoubleComplex> f ) { return ( i, j ) => f( j, i ); }
    /// <summary>
    /// Expected values for the lower triangle built from a Hermitian source.
    /// </summary>
    static Func<int, int, DoubleComplex> Conj( Func<int, int, DoubleComplex> f ) { return ( i, j ) => NMathFunctions.Conj( f( i, j ) ); }
    /// <summary>
    /// Expected values after growing to order 4: the old 3x3 entries are kept and the new row and
    /// column are zero.
    /// </summary>
    static Func<int, int, DoubleComplex> Grown( Func<int, int, DoubleComplex> f ) { return ( i, j ) => i < 3 && j < 3 ? f( i, j ) : 0; }

    /// <summary>
    /// One long fact that walks each triangular type through construction, indexing, arithmetic,
    /// resizing, copying, equality, formatting and widening.
    /// </summary>
    [Fact]
    public void Triangular_matrices_of_every_precision_build_index_compute_and_convert()
    {
      // ft is for single-precision results and dt for double; the entries involved are small
      // integers and simple quotients.
      const double ft = 1e-4, dt = 1e-12;

      // Double, upper.
      DU U = new DU( Dm( 3, 3, Ra ) ), V = new DU( new DoubleVector( Bv ) );
      // V comes from a packed vector and must equal b's upper triangle, which checks the
      // column-by-column packing.
      Is( true, G( U ), Ra, dt ); Is( true, G( V ), Rb, dt );
      // A symmetric matrix over the same packed data gives the same triangle as the plain vector
      // constructor.
      Is( true, G( new DU( new DoubleSymmetricMatrix( new DoubleVector( Bv ) ) ) ), Rb, dt );
      // An order below the source's size keeps only the leading triangle, here [1 2; 0 12]. The
      // source need not be square.
      Is( true, G( new DU( Dm( 3, 4, Wide ), 2 ) ), Wide, dt, 2 );
      // The transpose of an upper matrix is a lower one, so it is checked with upper = false.
      Is( false, G( U.Transpose() ), T( Ra ), dt );
      // Divisions are safe because no stored entry of a or b is zero. In the last expression,
      // 2(p-1)+1 is odd for integer p, so it is never zero either. Entries outside the triangle
      // stay 0 even after adding a scalar or dividing 5 by the matrix, because Is expects zeros
      // there.
      Ops( true, dt, Ra, Rb, G( ( +U + V ) * ( U - V ) / V ), G( ( ( 2 + U ) * 3 - 1 ) / 2 ), G( 2 * ( U + 1 ) + -( 4 - U ) + 5 / U ),
        G( DU.Subtract( DU.Divide( DU.Multiply( DU.Add( U, V ), 2 ), V ), DU.Negate( U ) ) ),
        G( DU.Divide( DU.Add( 3, DU.Subtract( 8, DU.Multiply( U, V ) ) ), 2 ) ),
        G( DU.Divide( 5, DU.Add( DU.Multiply( 2, DU.Subtract( U, 1 ) ), 1 ) ) ) );
      // The leading order-2 submatrix keeps the same entries in the same positions.
      Is( true, G( U.LeadingSubmatrix( 2 ) ), Ra, dt, 2 );
      // Growing to 4 and then shrinking to 2 must keep the leading entries through both steps.
      DU W = new DU( Dm( 3, 3, Ra ) ); W.Resize( 4 ); Is( true, G( W ), Grown( Ra ), dt, 4 ); W.Resize( 2 ); Is( true, G( W ), Ra, dt, 2 );
      // A shallow copy shares storage, so the write of -6 shows in U. After DeepenThisCopy it no
      // longer does. U[1,2] is set back to 6 at the end so that the equality checks below still
      // see a's triangle.
      W = U.ShallowCopy(); W[1, 2] = -6; Assert.Equal( -6, U[1, 2] ); W.DeepenThisCopy(); W[1, 2] = 6; Assert.Equal( -6, U[1, 2] ); U[1, 2] = 6;
      // Packed by columns, 1, 2, 5, 3, 6, 9 is a's upper triangle, so W is a separate object that
      // equals U.
      W = new DU( new DoubleVector( 1, 2, 5, 3, 6, 9 ) );
      // Equal matrices must also agree on != and on GetHashCode, and a different matrix of the
      // same order must compare unequal.
      Assert.True( W == U && !( W != U ) && W.Equals( U ) && W.GetHashCode() == U.GetHashCode() && U != V );
      // Rows are separated by two spaces and the zeros below the diagonal are printed.
      Assert.Equal( "3x3 [ 1 2 3  0 5 6  0 0 9 ]", U.ToString() );
      // The format string is applied to every element, including the zeros.
      Assert.Equal( "3x3 [ 01 02 03  00 05 06  00 00 09 ]", U.ToString( "00" ) );

      // Double, lower.
      DL L = new DL( Dm( 3, 3, Ra ) ), M = new DL( new DoubleVector( Bv ) );
      // The lower-packed M must equal b's lower triangle, which checks the row-by-row packing.
      Is( false, G( L ), Ra, dt ); Is( false, G( M ), Rb, dt );
      Is( false, G( new DL( new DoubleSymmetricMatrix( new DoubleVector( Bv ) ) ) ), Rb, dt );
      Is( false, G( new DL( Dm( 3, 4, Wide ), 2 ) ), Wide, dt, 2 );
      Is( true, G( L.Transpose() ), T( Ra ), dt );
      Ops( false, dt, Ra, Rb, G( ( +L + M ) * ( L - M ) / M ), G( ( ( 2 + L ) * 3 - 1 ) / 2 ), G( 2 * ( L + 1 ) + -( 4 - L ) + 5 / L ),
        G( DL.Subtract( DL.Divide( DL.Multiply( DL.Add( L, M ), 2 ), M ), DL.Negate( L ) ) ),
        G( DL.Divide( DL.Add( 3, DL.Subtract( 8, DL.Multiply( L, M ) ) ), 2 ) ),
        G( DL.Divide( 5, DL.Add( DL.Multiply( 2, DL.Subtract( L, 1 ) ), 1 ) ) ) );
      Is( false, G( L.LeadingSubmatrix( 2 ) ), Ra, dt, 2 );
      DL X = new DL( Dm( 3, 3, Ra ) ); X.Resize( 4 ); Is( false, G( X ), Grown( Ra ), dt, 4 ); X.Resize( 2 ); Is( false, G( X ), Ra, dt, 2 );
      // The same sharing check as for upper, done inside the lower triangle at (2,1). L[2,1] is
      // restored to 8 before the equality checks.
      X = L.ShallowCopy(); X[2, 1] = -8; Assert.Equal( -8, L[2, 1] ); X.DeepenThisCopy(); X[2, 1] = 8; Assert.Equal( -8, L[2, 1] ); L[2, 1] = 8;
      // Packed by rows, 1, 4, 5, 7, 8, 9 is a's lower triangle.
      X = new DL( new DoubleVector( 1, 4, 5, 7, 8, 9 ) );
      Assert.True( X == L && !( X != L ) && X.Equals( L ) && X.GetHashCode() == L.GetHashCode() && L != M );
      Assert.Equal( "3x3 [ 1 0 0  4 5 0  7 8 9 ]", L.ToString() );
      Assert.Equal( "3x3 [ 01 00 00  04 05 00  07 08 09 ]", L.ToString( "00" ) );

      // Float, upper, and its widening to double and to complex.
      FU FU1 = new FU( Fm( 3, 3, Ra ) ), FV = new FU( Fv( Bv ) );
      // Float matrices go through the same checks as double, with tolerance ft.
      Is( true, G( FU1 ), Ra, ft ); Is( true, G( FV ), Rb, ft );
      Is( true, G( new FU( new FloatSymmetricMatrix( Fv( Bv ) ) ) ), Rb, ft );
      Is( true, G( new FU( Fm( 3, 4, Wide ), 2 ) ), Wide, ft, 2 );
      Is( false, G( FU1.Transpose() ), T( Ra ), ft );
      Ops( true, ft, Ra, Rb, G( ( +FU1 + FV ) * ( FU1 - FV ) / FV ), G( ( ( 2 + FU1 ) * 3 - 1 ) / 2 ), G( 2 * ( FU1 + 1 ) + -( 4 - FU1 ) + 5 / FU1 ),
        G( FU.Subtract( FU.Divide( FU.Multiply( FU.Add( FU1, FV ), 2 ), FV ), FU.Negate( FU1 ) ) ),
        G( FU.Divide( FU.Add( 3, FU.Subtract( 8, FU.Multiply( FU1, FV ) ) ), 2 ) ),
        G( FU.Divide( 5, FU.Add( FU.Multiply( 2, FU.Subtract( FU1, 1 ) ), 1 ) ) ) );
      Is( true, G( FU1.LeadingSubmatrix( 2 ) ), Ra, ft, 2 );
      FU FW = new FU( Fm( 3, 3, Ra ) ); FW.Resize( 4 ); Is( true, G( FW ), Grown( Ra ), ft, 4 ); FW.Resize( 2 ); Is( true, G( FW ), Ra, ft, 2 );
      FW = FU1.ShallowCopy(); FW[1, 2] = -6; Assert.Equal( -6, FU1[1, 2] ); FW.DeepenThisCopy(); FW[1, 2] = 6; Assert.Equal( -6, FU1[1, 2] ); FU1[1, 2] = 6;
      FW = new FU( Fv( new double[] { 1, 2, 5, 3, 6, 9 } ) );
      Assert.True( FW == FU1 && !( FW != FU1 ) && FW.Equals( FU1 ) && FW.GetHashCode() == FU1.GetHashCode() && FU1 != FV );
      Assert.Equal( "3x3 [ 1 2 3  0 5 6  0 0 9 ]", FU1.ToString() );
      Assert.Equal( "3x3 [ 01 02 03  00 05 06  00 00 09 ]", FU1.ToString( "00" ) );
      // The float-to-double, float-to-complex and real-to-complex conversions are implicit
      // assignments. The widened matrices must keep the triangle, with zero imaginary parts.
      DU du = FU1; FCU fcu = FU1; CU cu = U;
      Assert.True( du == U ); Is( true, G( fcu ), Ra, ft ); Is( true, G( cu ), Ra, dt );

      // Float, lower, and its widening to double; double lower to complex.
      FL FL1 = new FL( Fm( 3, 3, Ra ) ), FM = new FL( Fv( Bv ) );
      Is( false, G( FL1 ), Ra, ft ); Is( false, G( FM ), Rb, ft );
      Is( false, G( new FL( new FloatSymmetricMatrix( Fv( Bv ) ) ) ), Rb, ft );
      Is( false, G( new FL( Fm( 3, 4, Wide ), 2 ) ), Wide, ft, 2 );
      Is( true, G( FL1.Transpose() ), T( Ra ), ft );
      Ops( false, ft, Ra, Rb, G( ( +FL1 + FM ) * ( FL1 - FM ) / FM ), G( ( ( 2 + FL1 ) * 3 - 1 ) / 2 ), G( 2 * ( FL1 + 1 ) + -( 4 - FL1 ) + 5 / FL1 ),
        G( FL.Subtract( FL.Divide( FL.Multiply( FL.Add( FL1, FM ), 2 ), FM ), FL.Negate( FL1 ) ) ),
        G( FL.Divide( FL.Add( 3, FL.Subtract( 8, FL.Multiply( FL1, FM ) ) ), 2 ) ),
        G( FL.Divide( 5, FL.Add( FL.Multiply( 2, FL.Subtract( FL1, 1 ) ), 1 ) ) ) );
      Is( false, G( FL1.LeadingSubmatrix( 2 ) ), Ra, ft, 2 );
      FL FX = new FL( Fm( 3, 3, Ra ) ); FX.Resize( 4 ); Is( false, G( FX ), Grown( Ra ), ft, 4 ); FX.Resize( 2 ); Is( false, G( FX ), Ra, ft, 2 );
      FX = FL1.ShallowCopy(); FX[2, 1] = -8; Assert.Equal( -8, FL1[2, 1] ); FX.DeepenThisCopy(); FX[2, 1] = 8; Assert.Equal( -8, FL1[2, 1] ); FL1[2, 1] = 8;
      FX = new FL( Fv( new double[] { 1, 4, 5, 7, 8, 9 } ) );
      Assert.True( FX == FL1 && !( FX != FL1 ) && FX.Equals( FL1 ) && FX.GetHashCode() == FL1.GetHashCode() && FL1 != FM );
      Assert.Equal( "3x3 [ 1 0 0  4 5 0  7 8 9 ]", FL1.ToString() );
      Assert.Equal( "3x3 [ 01 00 00  04 05 00  07 08 09 ]", FL1.ToString( "00" ) );
      // Lower float widens to lower double, and lower double widens to lower complex, as for
      // upper.
      DL dl = FL1; CL cl = L;
      Assert.True( dl == L ); Is( false, G( cl ), Ra, dt );

      // Double complex, upper; the Hermitian source stores its upper triangle as is.
      CU CU1 = new CU( Cm( 3, 3, Ca ) ), CV = new CU( new DoubleComplexVector( Cbv ) );
      Is( true, G( CU1 ), Ca, dt ); Is( true, G( CV ), Cb, dt );
      // For the upper type, a Hermitian matrix over Cbv reads as Cb itself, that is, the packed
      // values unchanged.
      Is( true, G( new CU( new DoubleHermitianMatrix( new DoubleComplexVector( Cbv ) ) ) ), Cb, dt );
      Is( true, G( new CU( Cm( 3, 4, Wide ), 2 ) ), Wide, dt, 2 );
      // With order 2 only the first three packed values are used: (0,0)=2, (0,1)=3-1i and (1,1)=4.
      Is( true, G( new CU( new DoubleComplexVector( Cbv ), 2 ) ), Cb, dt, 2 );
      Is( false, G( CU1.Transpose() ), T( Ca ), dt );
      Ops( true, dt, Ca, Cb, G( ( +CU1 + CV ) * ( CU1 - CV ) / CV ), G( ( ( 2 + CU1 ) * 3 - 1 ) / 2 ), G( 2 * ( CU1 + 1 ) + -( 4 - CU1 ) + 5 / CU1 ),
        G( CU.Subtract( CU.Divide( CU.Multiply( CU.Add( CU1, CV ), 2 ), CV ), CU.Negate( CU1 ) ) ),
        G( CU.Divide( CU.Add( 3, CU.Subtract( 8, CU.Multiply( CU1, CV ) ) ), 2 ) ),
        G( CU.Divide( 5, CU.Add( CU.Multiply( 2, CU.Subtract( CU1, 1 ) ), 1 ) ) ) );
      Is( true, G( CU1.LeadingSubmatrix( 2 ) ), Ca, dt, 2 );
      CU CW = new CU( Cm( 3, 3, Ca ) ); CW.Resize( 4 ); Is( true, G( CW ), Grown( Ca ), dt, 4 ); CW.Resize( 2 ); Is( true, G( CW ), Ca, dt, 2 );
      // Complex entries cannot be compared with -6 the way the real tests do, so 0 is written and
      // only the real part of the original is checked. Ca(1,2) has real part 6, so a shared write
      // is visible. The original is restored afterwards.
      CW = CU1.ShallowCopy(); CW[1, 2] = 0; Assert.Equal( 0, CU1[1, 2].Real ); CW.DeepenThisCopy(); CW[1, 2] = Ca( 1, 2 ); Assert.Equal( 0, CU1[1, 2].Real ); CU1[1, 2] = Ca( 1, 2 );
      // Built from the full matrix rather than a packed vector; equality must still hold against
      // CU1 after its restore.
      CW = new CU( Cm( 3, 3, Ca ) );
      Assert.True( CW == CU1 && !( CW != CU1 ) && CW.Equals( CU1 ) && CW.GetHashCode() == CU1.GetHashCode() && CU1 != CV );
      // Complex elements print as (real,imaginary); the upper entries show Ca's mirror pairing,
      // such as (2,4).
      Assert.Equal( "3x3 [ (1,1) (2,4) (3,7)  (0,0) (5,5) (6,8)  (0,0) (0,0) (9,9) ]", CU1.ToString() );
      Assert.Equal( "3x3 [ (01,01) (02,04) (03,07)  (00,00) (05,05) (06,08)  (00,00) (00,00) (09,09) ]", CU1.ToString( "00" ) );

      // Double complex, lower; from a Hermitian matrix the stored upper triangle comes conjugated.
      CL CL1 = new CL( Cm( 3, 3, Ca ) ), CM = new CL( new DoubleComplexVector( Cbv ) );
      Is( false, G( CL1 ), Ca, dt ); Is( false, G( CM ), Cb, dt );
      // Expected values from the Hermitian source: entry (1,0) is 3 + 1i and entry (2,1) is 6 -
      // 3i, the conjugates of Cb there.
      Is( false, G( new CL( new DoubleHermitianMatrix( new DoubleComplexVector( Cbv ) ) ) ), Conj( Cb ), dt );
      Is( false, G( new CL( Cm( 3, 4, Wide ), 2 ) ), Wide, dt, 2 );
      Is( false, G( new CL( new DoubleComplexVector( Cbv ), 2 ) ), Cb, dt, 2 );
      Is( true, G( CL1.Transpose() ), T( Ca ), dt );
      Ops( false, dt, Ca, Cb, G( ( +CL1 + CM ) * ( CL1 - CM ) / CM ), G( ( ( 2 + CL1 ) * 3 - 1 ) / 2 ), G( 2 * ( CL1 + 1 ) + -( 4 - CL1 ) + 5 / CL1 ),
        G( CL.Subtract( CL.Divide( CL.Multiply( CL.Add( CL1, CM ), 2 ), CM ), CL.Negate( CL1 ) ) ),
        G( CL.Divide( CL.Add( 3, CL.Subtract( 8, CL.Multiply( CL1, CM ) ) ), 2 ) ),
        G( CL.Divide( 5, CL.Add( CL.Multiply( 2, CL.Subtract( CL1, 1 ) ), 1 ) ) ) );
      Is( false, G( CL1.LeadingSubmatrix( 2 ) ), Ca, dt, 2 );
      CL CX = new CL( Cm( 3, 3, Ca ) ); CX.Resize( 4 ); Is( false, G( CX ), Grown( Ca ), dt, 4 ); CX.Resize( 2 ); Is( false, G( CX ), Ca, dt, 2 );
      // The same shared-storage check for the complex lower type, at (2,1), whose real part is 8
      // in Ca.
      CX = CL1.ShallowCopy(); CX[2, 1] = 0; Assert.Equal( 0, CL1[2, 1].Real ); CX.DeepenThisCopy(); CX[2, 1] = Ca( 2, 1 ); Assert.Equal( 0, CL1[2, 1].Real ); CL1[2, 1] = Ca( 2, 1 );
      CX = new CL( Cm( 3, 3, Ca ) );
      Assert.True( CX == CL1 && !( CX != CL1 ) && CX.Equals( CL1 ) && CX.GetHashCode() == CL1.GetHashCode() && CL1 != CM );
      // The lower entries show the mirror pairing in reverse, such as (4,2) at (1,0).
      Assert.Equal( "3x3 [ (1,1) (0,0) (0,0)  (4,2) (5,5) (0,0)  (7,3) (8,6) (9,9) ]", CL1.ToString() );
      Assert.Equal( "3x3 [ (01,01) (00,00) (00,00)  (04,02) (05,05) (00,00)  (07,03) (08,06) (09,09) ]", CL1.ToString( "00" ) );

      // Float complex, upper, and its widening to double complex.
      FCU F1 = new FCU( FCm( 3, 3, Ca ) ), F2 = new FCU( FCv( Cbv ) );
      // The float complex upper type repeats the double complex checks with tolerance ft, apart
      // from Transpose, which is checked at the end of this fact.
      Is( true, G( F1 ), Ca, ft ); Is( true, G( F2 ), Cb, ft );
      Is( true, G( new FCU( new FloatHermitianMatrix( FCv( Cbv ) ) ) ), Cb, ft );
      Is( true, G( new FCU( FCm( 3, 4, Wide ), 2 ) ), Wide, ft, 2 );
      Is( true, G( new FCU( FCv( Cbv ), 2 ) ), Cb, ft, 2 );
      Ops( true, ft, Ca, Cb, G( ( +F1 + F2 ) * ( F1 - F2 ) / F2 ), G( ( ( 2 + F1 ) * 3 - 1 ) / 2 ), G( 2 * ( F1 + 1 ) + -( 4 - F1 ) + 5 / F1 ),
        G( FCU.Subtract( FCU.Divide( FCU.Multiply( FCU.Add( F1, F2 ), 2 ), F2 ), FCU.Negate( F1 ) ) ),
        G( FCU.Divide( FCU.Add( 3, FCU.Subtract( 8, FCU.Multiply( F1, F2 ) ) ), 2 ) ),
        G( FCU.Divide( 5, FCU.Add( FCU.Multiply( 2, FCU.Subtract( F1, 1 ) ), 1 ) ) ) );
      Is( true, G( F1.LeadingSubmatrix( 2 ) ), Ca, ft, 2 );
      FCU F3 = new FCU( FCm( 3, 3, Ca ) ); F3.Resize( 4 ); Is( true, G( F3 ), Grown( Ca ), ft, 4 ); F3.Resize( 2 ); Is( true, G( F3 ), Ca, ft, 2 );
      // The literal 0f and the casts to FloatComplex match the element type of this matrix.
      F3 = F1.ShallowCopy(); F3[1, 2] = 0f; Assert.Equal( 0, F1[1, 2].Real ); F3.DeepenThisCopy(); F3[1, 2] = (FloatComplex)Ca( 1, 2 ); Assert.Equal( 0, F1[1, 2].Real ); F1[1, 2] = (FloatComplex)Ca( 1, 2 );
      F3 = new FCU( FCm( 3, 3, Ca ) );
      Assert.True( F3 == F1 && !( F3 != F1 ) && F3.Equals( F1 ) && F3.GetHashCode() == F1.GetHashCode() && F1 != F2 );
      Assert.Equal( "3x3 [ (1,1) (2,4) (3,7)  (0,0) (5,5) (6,8)  (0,0) (0,0) (9,9) ]", F1.ToString() );
      Assert.Equal( "3x3 [ (01,01) (02,04) (03,07)  (00,00) (05,05) (06,08)  (00,00) (00,00) (09,09) ]", F1.ToString( "00" ) );
      // Widening from float complex to double complex is implicit; the values keep their
      // single-precision rounding, so tolerance ft is used.
      CU wide = F1;
      Is( true, G( wide ), Ca, ft );

      // Float complex, lower: made by order (zero) or as a transpose, read through its widening.
      FCL z = new FCL( 3 );
      Assert.Equal( 3, z.Rows );
      // A new matrix of order 3 must convert to the zero complex lower matrix of the same order.
      Assert.True( ( (CL)z ).Equals( new CL( 3 ) ) );
      // Transposing the float complex upper matrix yields a float complex lower matrix, which
      // converts implicitly to CL here; it must hold Ca transposed.
      CL fcl = F1.Transpose();
      Is( false, G( fcl ), T( Ca ), ft );
    }

    /// <summary>
    /// Each operation is applied to the same pair, x of order 3 and y of order 2, and each must
    /// throw; one that returns normally fails the test.
    /// </summary>
    static void Mismatch<TM>( TM x, TM y, params Func<TM, TM, TM>[] ops )
    {
      foreach ( var op in ops ) Assert.Throws<MismatchedSizeException>( () => op( x, y ) );
    }

    /// <summary>
    /// Covers +, -, * and / for every type that has G support. Here * and / are the same
    /// elementwise operators that Ops checks.
    /// </summary>
    [Fact]
    public void Binary_operations_on_different_orders_throw_MismatchedSizeException()
    {
      Mismatch( new DU( 3 ), new DU( 2 ), ( p, q ) => p + q, ( p, q ) => p - q, ( p, q ) => p * q, ( p, q ) => p / q );
      Mismatch( new DL( 3 ), new DL( 2 ), ( p, q ) => p + q, ( p, q ) => p - q, ( p, q ) => p * q, ( p, q ) => p / q );
      Mismatch( new FU( 3 ), new FU( 2 ), ( p, q ) => p + q, ( p, q ) => p - q, ( p, q ) => p * q, ( p, q ) => p / q );
      Mismatch( new FL( 3 ), new FL( 2 ), ( p, q ) => p + q, ( p, q ) => p - q, ( p, q ) => p * q, ( p, q ) => p / q );
      Mismatch( new CU( 3 ), new CU( 2 ), ( p, q ) => p + q, ( p, q ) => p - q, ( p, q ) => p * q, ( p, q ) => p / q );
      Mismatch( new CL( 3 ), new CL( 2 ), ( p, q ) => p + q, ( p, q ) => p - q, ( p, q ) => p * q, ( p, q ) => p / q );
      Mismatch( new FCU( 3 ), new FCU( 2 ), ( p, q ) => p + q, ( p, q ) => p - q, ( p, q ) => p * q, ( p, q ) => p / q );
    }

    /// <summary>
    /// A packed vector of length 5 fails both ways. Without an order, 5 is not a triangular number
    /// (1, 3, 6, 10, and so on). With order 3, six values are needed.
    /// </summary>
    [Fact]
    public void Data_vectors_that_are_not_triangular_or_too_short_throw_MatrixNotSquareException()
    {
      Assert.Throws<MatrixNotSquareException>( () => new DU( new DoubleVector( 5 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new DU( new DoubleVector( 5 ), 3 ) );
      Assert.Throws<MatrixNotSquareException>( () => new DL( new DoubleVector( 5 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new DL( new DoubleVector( 5 ), 3 ) );
      Assert.Throws<MatrixNotSquareException>( () => new FU( new FloatVector( 5 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FU( new FloatVector( 5 ), 3 ) );
      Assert.Throws<MatrixNotSquareException>( () => new FL( new FloatVector( 5 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FL( new FloatVector( 5 ), 3 ) );
      Assert.Throws<MatrixNotSquareException>( () => new CU( new DoubleComplexVector( 5 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new CU( new DoubleComplexVector( 5 ), 3 ) );
      Assert.Throws<MatrixNotSquareException>( () => new CL( new DoubleComplexVector( 5 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new CL( new DoubleComplexVector( 5 ), 3 ) );
      Assert.Throws<MatrixNotSquareException>( () => new FCU( new FloatComplexVector( 5 ) ) );
      Assert.Throws<MatrixNotSquareException>( () => new FCU( new FloatComplexVector( 5 ), 3 ) );
    }

    /// <summary>
    /// Building from full matrices of a and Ca gives nonzero values in every stored position, so a
    /// corrupted write would show up.
    /// </summary>
    [Fact]
    public void Nonzero_writes_outside_the_triangle_throw_and_zero_writes_are_ignored()
    {
      DU du = new DU( Dm( 3, 3, Ra ) ); DL dl = new DL( Dm( 3, 3, Ra ) );
      FU fu = new FU( Fm( 3, 3, Ra ) ); FL fl = new FL( Fm( 3, 3, Ra ) );
      CU cu = new CU( Cm( 3, 3, Ca ) ); CL cl = new CL( Cm( 3, 3, Ca ) ); FCU fcu = new FCU( FCm( 3, 3, Ca ) );
      Assert.Throws<NonModifiableElementException>( () => du[2, 0] = 1 );
      Assert.Throws<NonModifiableElementException>( () => dl[0, 2] = 1 );
      Assert.Throws<NonModifiableElementException>( () => fu[2, 0] = 1 );
      Assert.Throws<NonModifiableElementException>( () => fl[0, 2] = 1 );
      // For complex types, a value with a zero real part but a nonzero imaginary part still counts
      // as nonzero and must throw.
      Assert.Throws<NonModifiableElementException>( () => cu[2, 0] = new DoubleComplex( 0, 1 ) );
      Assert.Throws<NonModifiableElementException>( () => cl[0, 2] = new DoubleComplex( 0, 1 ) );
      Assert.Throws<NonModifiableElementException>( () => fcu[2, 0] = new FloatComplex( 0, 1 ) );
      // Writing zero outside the triangle must be accepted without an exception.
      du[2, 0] = 0; dl[0, 2] = 0; fu[2, 0] = 0; fl[0, 2] = 0; cu[2, 0] = 0; cl[0, 2] = 0; fcu[2, 0] = 0f;
      // Tolerance 0 requires exact equality, so the zero writes must have left every entry
      // unchanged.
      Is( true, G( du ), Ra, 0 ); Is( false, G( dl ), Ra, 0 ); Is( true, G( fu ), Ra, 0 ); Is( false, G( fl ), Ra, 0 );
      Is( true, G( cu ), Ca, 0 ); Is( false, G( cl ), Ca, 0 ); Is( true, G( fcu ), Ca, 0 );
    }

    /// <summary>Restored and cloned copies print and compute as the original; the clone is its own copy.</summary>
    static void Same<TM>( TM original, TM restored, TM clone, Func<TM, TM> op, Action<TM> scribble ) where TM : class
    {
      // The printed form is compared first, so a difference in order or stored values shows up
      // before any arithmetic is done.
      Assert.Equal( original.ToString(), restored.ToString() );
      Assert.Equal( original.ToString(), clone.ToString() );
      // The results of op on each copy are compared with Assert.Equal, so this relies on the value
      // equality checked in the first fact.
      Assert.Equal( op( original ), op( restored ) );
      Assert.Equal( op( original ), op( clone ) );
      // The original's text is captured before scribble changes the clone; it must stay the same
      // afterwards while the clone's text changes. This shows the clone does not share storage
      // with the original.
      string before = original.ToString();
      scribble( clone );
      Assert.Equal( before, original.ToString() );
      Assert.NotEqual( before, clone.ToString() );
    }

    /// <summary>
    /// Every scribble writes 0 at the corner of the stored triangle, where a holds 3 and Ca holds 3
    /// + 7i, so the clone's printout must change.
    /// </summary>
    [Fact]
    public void Saved_and_restored_or_cloned_matrices_give_the_same_results()
    {
      DU du = new DU( Dm( 3, 3, Ra ) ); DL dl = new DL( Dm( 3, 3, Ra ) );
      FU fu = new FU( Fm( 3, 3, Ra ) ); FL fl = new FL( Fm( 3, 3, Ra ) );
      CU cu = new CU( Cm( 3, 3, Ca ) ); CL cl = new CL( Cm( 3, 3, Ca ) ); FCU fcu = new FCU( FCm( 3, 3, Ca ) );
      // m * 2 + m gives 3m entrywise, so restored or cloned data with a wrong value would change
      // the result.
      Same( du, Check.Roundtrip( du ), (DU)du.Clone(), m => m * 2 + m, m => m[0, 2] = 0 );
      Same( dl, Check.Roundtrip( dl ), (DL)dl.Clone(), m => m * 2 + m, m => m[2, 0] = 0 );
      Same( fu, Check.Roundtrip( fu ), (FU)fu.Clone(), m => m * 2 + m, m => m[0, 2] = 0 );
      Same( fl, Check.Roundtrip( fl ), (FL)fl.Clone(), m => m * 2 + m, m => m[2, 0] = 0 );
      Same( cu, Check.Roundtrip( cu ), (CU)cu.Clone(), m => m * 2 + m, m => m[0, 2] = 0 );
      Same( cl, Check.Roundtrip( cl ), (CL)cl.Clone(), m => m * 2 + m, m => m[2, 0] = 0 );
      Same( fcu, Check.Roundtrip( fcu ), (FCU)fcu.Clone(), m => m * 2 + m, m => m[0, 2] = 0f );
      // Built over a vector longer than the order needs: the whole vector is saved and read back.
      DU longer = new DU( new DoubleVector( 1, 2, 3, 4, 5, 6, 7 ), 3 );
      // The matrix prints from the first six values: 3x3 [ 1 2 4  0 3 5  0 0 6 ].
      Assert.Equal( longer.ToString(), Check.Roundtrip( longer ).ToString() );
      // FloatComplexLowerTriMatrix offers no Clone; its restored copy reads as the original.
      FCL fcl = fcu.Transpose(), back = Check.Roundtrip( fcl );
      Assert.Equal( 3, back.Rows );
      // Both sides are compared after conversion to CL, through the same value equality used
      // earlier.
      Assert.True( ( (CL)back ).Equals( (CL)fcl ) );
      // The tolerance 1e-4 matches ft, because the values passed through single precision.
      Is( false, G( (CL)back ), T( Ca ), 1e-4 );
    }
  }
}
