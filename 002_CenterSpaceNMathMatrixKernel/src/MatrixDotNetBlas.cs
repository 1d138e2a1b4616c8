using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.MatrixKernel {
    public class MatrixDotNetBlas
    {
        
        /// <summary>
        /// Assigned by the static constructor, and constructing it is what runs Module.DataInit, so
        /// by the time any static member of this class is reached LAPACK has been called once. No
        /// method in this class reads the field afterwards.
        /// </summary>
        public static InitDataBlock nmath_dbim__;
        
        /// <summary>
        /// The body is empty, but calling it is an access to a static member, which runs the static
        /// constructor if it has not yet run; callers can therefore bind the library up front
        /// instead of at the first numeric call.
        /// </summary>
        public static void Init()
        {
        }
        /// <summary>
        /// The class keeps no instance state; creating an instance also runs the static constructor
        /// first if needed.
        /// </summary>
        public MatrixDotNetBlas()
        {
        }
        /// <summary>
        /// Runs once, before the first static member access or instance creation. If it throws (for
        /// example because liblapack.so.3 cannot be loaded during DataInit), the runtime wraps that
        /// in a TypeInitializationException and every later use of the class fails the same way.
        /// </summary>
        static MatrixDotNetBlas()
        {
            nmath_dbim__ = new InitDataBlock();
        }
        /// <summary>
        /// Holds no data; its only member is the constructor, whose side effect is the LAPACK call.
        /// </summary>
        public class InitDataBlock
        {
            
            public InitDataBlock()
            {
                // A single native call into liblapack.so.3, made while the static constructor is
                // still running, so a missing library is reported here rather than inside the
                // first factorization.
                Module.DataInit();
            }
        }

        // ---- Native LAPACK / BLAS ----
        // Fortran takes every argument by reference; each character argument adds a hidden length
        // (size_t) after the last regular argument. Complex arrays use the (Real, Imag) structs of
        // Core, whose layout is LAPACK's.

        private const string Lapack = "liblapack.so.3";
        /// <summary>
        /// Only the four ?trmv imports use this library; every other import in this class points at
        /// Lapack.
        /// </summary>
        private const string Blas = "libblas.so.3";
        /// <summary>
        /// Passed as the hidden Fortran length after the last regular argument for each character
        /// argument (trans, norm, uplo, side, job), since every such argument here is one
        /// character. Routines with two or three character arguments receive One once per character
        /// argument, in the order those arguments appear.
        /// </summary>
        private static readonly UIntPtr One = new UIntPtr( 1 );
        /// <summary>
        /// The packed symmetric/Hermitian, packed positive definite and banded positive definite
        /// wrappers all pass this as uplo, so their blocks must hold the upper triangle; a
        /// lower-triangle layout cannot be requested through them.
        /// </summary>
        private const sbyte Upper = (sbyte)'U';

        /// <summary>LAPACK pivots are 1-based, 003 keeps them 0-based: a 1-based copy for a call.</summary>
        private static int[] Plus1( int[] p )
        {
            // Returns a new array, so the caller's 0-based pivots stay as they are and can be
            // reused for any number of later solves or condition estimates. Example: {0, 2, 2}
            // becomes {1, 3, 3}; an empty array gives an empty array.
            int[] q = new int[p.Length];
            for ( int i = 0; i < p.Length; i++ )
                q[i] = p[i] + 1;
            return q;
        }

        /// <summary>Turns the 1-based pivots that LAPACK wrote into 0-based ones, in place.</summary>
        private static void Minus1( int[] p )
        {
            // Changes the caller's array, so each pivot array written by LAPACK must be converted
            // exactly once; a second pass would shift every entry by a further -1. Example: {1, 3,
            // 3} becomes {0, 2, 2}.
            for ( int i = 0; i < p.Length; i++ )
                p[i] -= 1;
        }

        /// <summary>
        /// Turns the optimal workspace size that a query call (lwork = -1) writes into work[0] as a
        /// floating value into an array length. The cast truncates toward zero and Math.Max keeps
        /// the result at least 1, the smallest lwork LAPACK accepts. Example: q = 1280.0 gives
        /// 1280, q = 0 gives 1.
        /// </summary>
        private static int Lwork( double q ) { return Math.Max( 1, (int)q ); }

        // Reference LAPACK's xerbla prints and stops the process on a bad argument instead of
        // returning a negative info. The one bad argument the callers can send is the norm -1 they
        // store when no norm was computed, so the condition routines return LAPACK's info for it
        // (minus the position of ANORM) themselves.

        #region Band LU (?gbtrf, ?gbtrs, ?gbcon)

        [DllImport( Lapack )] private static extern unsafe void dgbtrf_( in int m, in int n, in int kl, in int ku, double* ab, in int ldab, int* ipiv, out int info );
        /// <summary>
        /// Each pointer argument must point at the first element the routine touches, which is why
        /// the wrappers pass the pinned base plus Offset; scalars go by in so Fortran receives
        /// their address.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void sgbtrf_( in int m, in int n, in int kl, in int ku, float* ab, in int ldab, int* ipiv, out int info );
        [DllImport( Lapack )] private static extern unsafe void zgbtrf_( in int m, in int n, in int kl, in int ku, DoubleComplex* ab, in int ldab, int* ipiv, out int info );
        [DllImport( Lapack )] private static extern unsafe void cgbtrf_( in int m, in int n, in int kl, in int ku, FloatComplex* ab, in int ldab, int* ipiv, out int info );
        /// <summary>
        /// The ?gbtrs and ?gbcon imports end with l1, the hidden length of their single character
        /// argument; ?gbtrf has no character argument and therefore no hidden length.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void dgbtrs_( in sbyte trans, in int n, in int kl, in int ku, in int nrhs, double* ab, in int ldab, int* ipiv, double* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void sgbtrs_( in sbyte trans, in int n, in int kl, in int ku, in int nrhs, float* ab, in int ldab, int* ipiv, float* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zgbtrs_( in sbyte trans, in int n, in int kl, in int ku, in int nrhs, DoubleComplex* ab, in int ldab, int* ipiv, DoubleComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cgbtrs_( in sbyte trans, in int n, in int kl, in int ku, in int nrhs, FloatComplex* ab, in int ldab, int* ipiv, FloatComplex* b, in int ldb, out int info, UIntPtr l1 );
        /// <summary>
        /// Real ?gbcon takes an integer workspace iwork, complex ?gbcon a real workspace rwork in
        /// its place; the wrappers allocate n entries for either.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void dgbcon_( in sbyte norm, in int n, in int kl, in int ku, double* ab, in int ldab, int* ipiv, in double anorm, out double rcond, double* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void sgbcon_( in sbyte norm, in int n, in int kl, in int ku, float* ab, in int ldab, int* ipiv, in float anorm, out float rcond, float* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zgbcon_( in sbyte norm, in int n, in int kl, in int ku, DoubleComplex* ab, in int ldab, int* ipiv, in double anorm, out double rcond, DoubleComplex* work, double* rwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cgbcon_( in sbyte norm, in int n, in int kl, in int ku, FloatComplex* ab, in int ldab, int* ipiv, in float anorm, out float rcond, FloatComplex* work, float* rwork, out int info, UIntPtr l1 );

        /// <summary>
        /// LU with partial pivoting of an m x n band matrix held in LAPACK band storage (ldab >=
        /// 2kl+ku+1, A(i,j) in row kl+ku+i-j of column j, the top kl rows free for fill-in).
        /// Returns LAPACK's info; ipvt comes back 0-based.
        /// </summary>
        public static unsafe int BandedFact( int m, int n, int kl, int ku, DoubleDataBlock ab, int ldab, int[] ipvt )
        {
            // Band layout, 0-based: column j starts at ab.Offset + j*ldab and A(i,j) sits at row
            // kl+ku+i-j. Example with kl = ku = 1 and ldab = 4: A(1,1) is at ab.Offset + 4 + 2 =
            // ab.Offset + 6. info > 0 means U(info,info) is exactly zero; the factorization still
            // finished and the pivots are valid, which is why they are converted for info >= 0 as
            // well.
            int info;
            // Both arrays are pinned only for the duration of the native call; a + ab.Offset moves
            // by elements, so Offset counts doubles, not bytes. ipvt needs at least min(m,n)
            // entries because LAPACK writes that many.
            fixed ( double* a = ab.Data ) fixed ( int* p = ipvt )
                dgbtrf_( m, n, kl, ku, a + ab.Offset, ldab, p, out info );
            // A negative info leaves ipvt unconverted. After conversion, ipvt[i] = r means row i
            // was interchanged with row r during the elimination.
            if ( info >= 0 ) Minus1( ipvt );
            return info;
        }
        public static unsafe int BandedFact( int m, int n, int kl, int ku, FloatDataBlock ab, int ldab, int[] ipvt )
        {
            // Single-precision form of the same contract: identical band layout, pivot length
            // min(m,n) and conversion rule.
            int info;
            fixed ( float* a = ab.Data ) fixed ( int* p = ipvt )
                sgbtrf_( m, n, kl, ku, a + ab.Offset, ldab, p, out info );
            if ( info >= 0 ) Minus1( ipvt );
            return info;
        }
        public static unsafe int BandedFact( int m, int n, int kl, int ku, DoubleComplexDataBlock ab, int ldab, int[] ipvt )
        {
            // DoubleComplex is passed as a pointer to (Real, Imag) pairs, the same layout as
            // Fortran COMPLEX*16, so the data goes to LAPACK without copying or reordering.
            int info;
            fixed ( DoubleComplex* a = ab.Data ) fixed ( int* p = ipvt )
                zgbtrf_( m, n, kl, ku, a + ab.Offset, ldab, p, out info );
            if ( info >= 0 ) Minus1( ipvt );
            return info;
        }
        public static unsafe int BandedFact( int m, int n, int kl, int ku, FloatComplexDataBlock ab, int ldab, int[] ipvt )
        {
            // Single-precision complex form; FloatComplex pairs match Fortran COMPLEX layout in
            // the same way.
            int info;
            fixed ( FloatComplex* a = ab.Data ) fixed ( int* p = ipvt )
                cgbtrf_( m, n, kl, ku, a + ab.Offset, ldab, p, out info );
            if ( info >= 0 ) Minus1( ipvt );
            return info;
        }

        /// <summary>Solves op(A) X = B in place in b from BandedFact's output. Returns info.</summary>
        public static unsafe int SolveFromBandFact( sbyte trans, int n, int kl, int ku, int nrhs, DoubleDataBlock ab, int ldab, int[] ipvt, DoubleDataBlock b, int ldb )
        {
            // ab and ipvt must be exactly what BandedFact produced for the same n, kl, ku and
            // ldab, because ?gbtrs reads the L multipliers and U in that layout. Plus1 supplies
            // the 1-based copy LAPACK expects. b holds nrhs columns spaced ldb >= n apart and is
            // overwritten with X; trans 'N' solves A X = B and 'T' solves A' X = B.
            int info;
            fixed ( double* a = ab.Data, x = b.Data ) fixed ( int* p = Plus1( ipvt ) )
                dgbtrs_( trans, n, kl, ku, nrhs, a + ab.Offset, ldab, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveFromBandFact( sbyte trans, int n, int kl, int ku, int nrhs, FloatDataBlock ab, int ldab, int[] ipvt, FloatDataBlock b, int ldb )
        {
            // The pinned copy from Plus1 is dropped after the call, so ipvt is unchanged and the
            // same factor can serve any number of right-hand sides in successive calls.
            int info;
            fixed ( float* a = ab.Data, x = b.Data ) fixed ( int* p = Plus1( ipvt ) )
                sgbtrs_( trans, n, kl, ku, nrhs, a + ab.Offset, ldab, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveFromBandFact( sbyte trans, int n, int kl, int ku, int nrhs, DoubleComplexDataBlock ab, int ldab, int[] ipvt, DoubleComplexDataBlock b, int ldb )
        {
            // For complex data trans may also be 'C', which solves with the conjugate transpose of
            // A.
            int info;
            fixed ( DoubleComplex* a = ab.Data, x = b.Data ) fixed ( int* p = Plus1( ipvt ) )
                zgbtrs_( trans, n, kl, ku, nrhs, a + ab.Offset, ldab, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveFromBandFact( sbyte trans, int n, int kl, int ku, int nrhs, FloatComplexDataBlock ab, int ldab, int[] ipvt, FloatComplexDataBlock b, int ldb )
        {
            // Single-precision complex form; the same trans codes and in-place result in b apply.
            int info;
            fixed ( FloatComplex* a = ab.Data, x = b.Data ) fixed ( int* p = Plus1( ipvt ) )
                cgbtrs_( trans, n, kl, ku, nrhs, a + ab.Offset, ldab, p, x + b.Offset, ldb, out info, One );
            return info;
        }

        /// <summary>
        /// Reciprocal condition estimate (rcond) in the norm '1' or 'I', given that norm of the
        /// original matrix; a negative value is LAPACK's info for a bad argument.
        /// </summary>
        public static unsafe double CondNumberFromBandFact( sbyte norm, int n, int kl, int ku, DoubleDataBlock ab, int ldab, int[] ipvt, double anorm )
        {
            // -8 because ANORM is the eighth argument of ?gbcon (NORM, N, KL, KU, AB, LDAB, IPIV,
            // ANORM). Example: a caller that stored anorm = -1 gets -8.0 back, which cannot be
            // mistaken for rcond since rcond lies between 0 and 1. norm must match the norm used
            // to compute anorm.
            if ( anorm < 0 ) return -8;
            int info;
            double rcond;
            // Workspace follows ?gbcon's needs: 3n doubles and n integers, allocated fresh for
            // every call; for n = 50 that is 150 doubles and 50 ints.
            fixed ( double* a = ab.Data, w = new double[3 * n] ) fixed ( int* p = Plus1( ipvt ), iw = new int[n] )
                dgbcon_( norm, n, kl, ku, a + ab.Offset, ldab, p, anorm, out rcond, w, iw, out info, One );
            // Returning info as a double lets one return value carry both outcomes; with info = 0
            // the estimate itself is returned.
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromBandFact( sbyte norm, int n, int kl, int ku, FloatDataBlock ab, int ldab, int[] ipvt, float anorm )
        {
            // Same -8 convention in single precision. anorm = 0 is not rejected here and reaches
            // LAPACK, which then returns rcond = 0; with n = 0 LAPACK returns rcond = 1.
            if ( anorm < 0 ) return -8;
            int info;
            float rcond;
            fixed ( float* a = ab.Data, w = new float[3 * n] ) fixed ( int* p = Plus1( ipvt ), iw = new int[n] )
                sgbcon_( norm, n, kl, ku, a + ab.Offset, ldab, p, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe double CondNumberFromBandFact( sbyte norm, int n, int kl, int ku, DoubleComplexDataBlock ab, int ldab, int[] ipvt, double anorm )
        {
            // Complex ?gbcon needs 2n complex workspace plus n reals instead of 3n reals plus n
            // integers.
            if ( anorm < 0 ) return -8;
            int info;
            double rcond;
            fixed ( DoubleComplex* a = ab.Data, w = new DoubleComplex[2 * n] ) fixed ( double* rw = new double[n] ) fixed ( int* p = Plus1( ipvt ) )
                zgbcon_( norm, n, kl, ku, a + ab.Offset, ldab, p, anorm, out rcond, w, rw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromBandFact( sbyte norm, int n, int kl, int ku, FloatComplexDataBlock ab, int ldab, int[] ipvt, float anorm )
        {
            // Single-precision complex form with the same -8 value and workspace shapes as the
            // double complex overload.
            if ( anorm < 0 ) return -8;
            int info;
            float rcond;
            fixed ( FloatComplex* a = ab.Data, w = new FloatComplex[2 * n] ) fixed ( float* rw = new float[n] ) fixed ( int* p = Plus1( ipvt ) )
                cgbcon_( norm, n, kl, ku, a + ab.Offset, ldab, p, anorm, out rcond, w, rw, out info, One );
            return info < 0 ? info : rcond;
        }

        #endregion

        #region Tridiagonal LU (?gttrf, ?gttrs, ?gtcon)

        /// <summary>
        /// dl, d and du are overwritten by the factorization and du2 is written; all four, together
        /// with ipvt, must then be passed unchanged to the solve and condition wrappers.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void dgttrf_( in int n, double* dl, double* d, double* du, double* du2, int* ipiv, out int info );
        [DllImport( Lapack )] private static extern unsafe void sgttrf_( in int n, float* dl, float* d, float* du, float* du2, int* ipiv, out int info );
        [DllImport( Lapack )] private static extern unsafe void zgttrf_( in int n, DoubleComplex* dl, DoubleComplex* d, DoubleComplex* du, DoubleComplex* du2, int* ipiv, out int info );
        [DllImport( Lapack )] private static extern unsafe void cgttrf_( in int n, FloatComplex* dl, FloatComplex* d, FloatComplex* du, FloatComplex* du2, int* ipiv, out int info );
        [DllImport( Lapack )] private static extern unsafe void dgttrs_( in sbyte trans, in int n, in int nrhs, double* dl, double* d, double* du, double* du2, int* ipiv, double* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void sgttrs_( in sbyte trans, in int n, in int nrhs, float* dl, float* d, float* du, float* du2, int* ipiv, float* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zgttrs_( in sbyte trans, in int n, in int nrhs, DoubleComplex* dl, DoubleComplex* d, DoubleComplex* du, DoubleComplex* du2, int* ipiv, DoubleComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cgttrs_( in sbyte trans, in int n, in int nrhs, FloatComplex* dl, FloatComplex* d, FloatComplex* du, FloatComplex* du2, int* ipiv, FloatComplex* b, in int ldb, out int info, UIntPtr l1 );
        /// <summary>
        /// Real ?gtcon takes an integer workspace while complex ?gtcon takes only complex work,
        /// which is why the complex wrappers pass no iw.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void dgtcon_( in sbyte norm, in int n, double* dl, double* d, double* du, double* du2, int* ipiv, in double anorm, out double rcond, double* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void sgtcon_( in sbyte norm, in int n, float* dl, float* d, float* du, float* du2, int* ipiv, in float anorm, out float rcond, float* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zgtcon_( in sbyte norm, in int n, DoubleComplex* dl, DoubleComplex* d, DoubleComplex* du, DoubleComplex* du2, int* ipiv, in double anorm, out double rcond, DoubleComplex* work, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cgtcon_( in sbyte norm, in int n, FloatComplex* dl, FloatComplex* d, FloatComplex* du, FloatComplex* du2, int* ipiv, in float anorm, out float rcond, FloatComplex* work, out int info, UIntPtr l1 );

        /// <summary>
        /// LU of a tridiagonal matrix given as contiguous sub- (dl, n-1), main (d, n) and super-
        /// (du, n-1) diagonals; du2 (n-2) receives U's second superdiagonal. ipvt comes back 0-based.
        /// </summary>
        public static unsafe int TriDiagLUFact( int n, DoubleDataBlock dl, DoubleDataBlock d, DoubleDataBlock du, DoubleDataBlock du2, int[] ipvt )
        {
            int info;
            // Sizes from each offset for n = 5: dl and du need 4 entries, d 5, du2 3 and ipvt 5.
            // info > 0 means U(info,info) is zero; the factorization is still complete, so the
            // pivots are converted for info >= 0 as in BandedFact.
            fixed ( double* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data ) fixed ( int* p = ipvt )
                dgttrf_( n, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, out info );
            // After conversion each ipvt[i] is either i or i+1, because ?gttrf only ever swaps a
            // row with the next one.
            if ( info >= 0 ) Minus1( ipvt );
            return info;
        }
        public static unsafe int TriDiagLUFact( int n, FloatDataBlock dl, FloatDataBlock d, FloatDataBlock du, FloatDataBlock du2, int[] ipvt )
        {
            int info;
            // Single-precision form; du2 and ipvt must be sized as in the double overload even
            // though du2 is output only.
            fixed ( float* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data ) fixed ( int* p = ipvt )
                sgttrf_( n, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, out info );
            if ( info >= 0 ) Minus1( ipvt );
            return info;
        }
        public static unsafe int TriDiagLUFact( int n, DoubleComplexDataBlock dl, DoubleComplexDataBlock d, DoubleComplexDataBlock du, DoubleComplexDataBlock du2, int[] ipvt )
        {
            int info;
            // Double complex form; the diagonals are complex here, unlike the positive definite
            // tridiagonal case where d is real.
            fixed ( DoubleComplex* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data ) fixed ( int* p = ipvt )
                zgttrf_( n, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, out info );
            if ( info >= 0 ) Minus1( ipvt );
            return info;
        }
        public static unsafe int TriDiagLUFact( int n, FloatComplexDataBlock dl, FloatComplexDataBlock d, FloatComplexDataBlock du, FloatComplexDataBlock du2, int[] ipvt )
        {
            int info;
            // Single-precision complex form of the same factorization and pivot conversion.
            fixed ( FloatComplex* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data ) fixed ( int* p = ipvt )
                cgttrf_( n, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, out info );
            if ( info >= 0 ) Minus1( ipvt );
            return info;
        }

        /// <summary>Solves A X = B in place in b from TriDiagLUFact's output. Returns info.</summary>
        public static unsafe int SolveTriDiagFromLUFact( int n, int nrhs, DoubleDataBlock dl, DoubleDataBlock d, DoubleDataBlock du, DoubleDataBlock du2, int[] ipvt, DoubleDataBlock b, int ldb )
        {
            int info;
            // trans is fixed to 'N', so only A X = B is reachable through this wrapper; One is
            // still passed as the hidden length of that constant character. b is overwritten
            // column by column with X.
            fixed ( double* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data, x = b.Data ) fixed ( int* p = Plus1( ipvt ) )
                dgttrs_( (sbyte)'N', n, nrhs, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveTriDiagFromLUFact( int n, int nrhs, FloatDataBlock dl, FloatDataBlock d, FloatDataBlock du, FloatDataBlock du2, int[] ipvt, FloatDataBlock b, int ldb )
        {
            int info;
            // Single-precision form; the factor arrays must come from the float TriDiagLUFact with
            // the same n.
            fixed ( float* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data, x = b.Data ) fixed ( int* p = Plus1( ipvt ) )
                sgttrs_( (sbyte)'N', n, nrhs, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveTriDiagFromLUFact( int n, int nrhs, DoubleComplexDataBlock dl, DoubleComplexDataBlock d, DoubleComplexDataBlock du, DoubleComplexDataBlock du2, int[] ipvt, DoubleComplexDataBlock b, int ldb )
        {
            int info;
            // Double complex form; a transposed or conjugate-transposed solve is not available
            // through these overloads.
            fixed ( DoubleComplex* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data, x = b.Data ) fixed ( int* p = Plus1( ipvt ) )
                zgttrs_( (sbyte)'N', n, nrhs, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveTriDiagFromLUFact( int n, int nrhs, FloatComplexDataBlock dl, FloatComplexDataBlock d, FloatComplexDataBlock du, FloatComplexDataBlock du2, int[] ipvt, FloatComplexDataBlock b, int ldb )
        {
            int info;
            // Single-precision complex form of the same in-place solve.
            fixed ( FloatComplex* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data, x = b.Data ) fixed ( int* p = Plus1( ipvt ) )
                cgttrs_( (sbyte)'N', n, nrhs, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, x + b.Offset, ldb, out info, One );
            return info;
        }

        /// <summary>Reciprocal condition estimate ('1' or 'I'); negative is info for a bad argument.</summary>
        public static unsafe double CondNumberFromTriDiagLU( sbyte norm, int n, DoubleDataBlock dl, DoubleDataBlock d, DoubleDataBlock du, DoubleDataBlock du2, int[] ipvt, double anorm )
        {
            // -8 matches ANORM's position in ?gtcon (NORM, N, DL, D, DU, DU2, IPIV, ANORM).
            if ( anorm < 0 ) return -8;
            int info;
            double rcond;
            // Real ?gtcon needs 2n doubles and n integers; for n = 10 that is 20 and 10.
            fixed ( double* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data, w = new double[2 * n] ) fixed ( int* p = Plus1( ipvt ), iw = new int[n] )
                dgtcon_( norm, n, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromTriDiagLU( sbyte norm, int n, FloatDataBlock dl, FloatDataBlock d, FloatDataBlock du, FloatDataBlock du2, int[] ipvt, float anorm )
        {
            // Single-precision form, same -8 value and workspace sizes.
            if ( anorm < 0 ) return -8;
            int info;
            float rcond;
            fixed ( float* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data, w = new float[2 * n] ) fixed ( int* p = Plus1( ipvt ), iw = new int[n] )
                sgtcon_( norm, n, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe double CondNumberFromTriDiagLU( sbyte norm, int n, DoubleComplexDataBlock dl, DoubleComplexDataBlock d, DoubleComplexDataBlock du, DoubleComplexDataBlock du2, int[] ipvt, double anorm )
        {
            // Complex ?gtcon takes only 2n complex workspace and no integer or real workspace.
            if ( anorm < 0 ) return -8;
            int info;
            double rcond;
            fixed ( DoubleComplex* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data, w = new DoubleComplex[2 * n] ) fixed ( int* p = Plus1( ipvt ) )
                zgtcon_( norm, n, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, anorm, out rcond, w, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromTriDiagLU( sbyte norm, int n, FloatComplexDataBlock dl, FloatComplexDataBlock d, FloatComplexDataBlock du, FloatComplexDataBlock du2, int[] ipvt, float anorm )
        {
            // Single-precision complex form of the estimate.
            if ( anorm < 0 ) return -8;
            int info;
            float rcond;
            fixed ( FloatComplex* pl = dl.Data, pd = d.Data, pu = du.Data, pu2 = du2.Data, w = new FloatComplex[2 * n] ) fixed ( int* p = Plus1( ipvt ) )
                cgtcon_( norm, n, pl + dl.Offset, pd + d.Offset, pu + du.Offset, pu2 + du2.Offset, p, anorm, out rcond, w, out info, One );
            return info < 0 ? info : rcond;
        }

        #endregion

        #region Symmetric / Hermitian indefinite, packed (?sptrf/?hptrf, trs, tri, con)

        // Packed storage is the upper triangle column by column (LAPACK 'U'). The pivots are kept
        // exactly as ?sptrf/?hptrf return them: k > 0 is a 1x1 block interchanged with row k (1-based),
        // two equal negative entries -p mark a 2x2 block. The Determinant code in 003 reads them so.

        [DllImport( Lapack )] private static extern unsafe void dsptrf_( in sbyte uplo, in int n, double* ap, int* ipiv, out int info, UIntPtr l1 );
        /// <summary>
        /// ap holds the packed upper triangle, n(n+1)/2 entries from its offset; for n = 4 that is
        /// 10.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void ssptrf_( in sbyte uplo, in int n, float* ap, int* ipiv, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zhptrf_( in sbyte uplo, in int n, DoubleComplex* ap, int* ipiv, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void chptrf_( in sbyte uplo, in int n, FloatComplex* ap, int* ipiv, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dsptrs_( in sbyte uplo, in int n, in int nrhs, double* ap, int* ipiv, double* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void ssptrs_( in sbyte uplo, in int n, in int nrhs, float* ap, int* ipiv, float* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zhptrs_( in sbyte uplo, in int n, in int nrhs, DoubleComplex* ap, int* ipiv, DoubleComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void chptrs_( in sbyte uplo, in int n, in int nrhs, FloatComplex* ap, int* ipiv, FloatComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dsptri_( in sbyte uplo, in int n, double* ap, int* ipiv, double* work, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void ssptri_( in sbyte uplo, in int n, float* ap, int* ipiv, float* work, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zhptri_( in sbyte uplo, in int n, DoubleComplex* ap, int* ipiv, DoubleComplex* work, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void chptri_( in sbyte uplo, in int n, FloatComplex* ap, int* ipiv, FloatComplex* work, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dspcon_( in sbyte uplo, in int n, double* ap, int* ipiv, in double anorm, out double rcond, double* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void sspcon_( in sbyte uplo, in int n, float* ap, int* ipiv, in float anorm, out float rcond, float* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zhpcon_( in sbyte uplo, in int n, DoubleComplex* ap, int* ipiv, in double anorm, out double rcond, DoubleComplex* work, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void chpcon_( in sbyte uplo, in int n, FloatComplex* ap, int* ipiv, in float anorm, out float rcond, FloatComplex* work, out int info, UIntPtr l1 );

        /// <summary>Bunch-Kaufman U D U' of a packed symmetric (Hermitian for complex) matrix, in place.</summary>
        public static unsafe int SymFact( int n, DoubleDataBlock ap, int[] ipiv )
        {
            // ap is overwritten with the block factors U and D, and ipiv (n entries) is filled in
            // LAPACK's own encoding with no 0-based conversion. info > 0 means D(info,info) is
            // exactly zero, so D is singular; the factorization itself still finished and is
            // stored.
            int info;
            fixed ( double* a = ap.Data ) fixed ( int* p = ipiv )
                dsptrf_( Upper, n, a + ap.Offset, p, out info, One );
            return info;
        }
        public static unsafe int SymFact( int n, FloatDataBlock ap, int[] ipiv )
        {
            // Single-precision form; pivots again stay in ?sptrf's encoding.
            int info;
            fixed ( float* a = ap.Data ) fixed ( int* p = ipiv )
                ssptrf_( Upper, n, a + ap.Offset, p, out info, One );
            return info;
        }
        public static unsafe int SymFact( int n, DoubleComplexDataBlock ap, int[] ipiv )
        {
            // The complex overloads call ?hptrf, so the matrix is treated as Hermitian, not as
            // complex symmetric.
            int info;
            fixed ( DoubleComplex* a = ap.Data ) fixed ( int* p = ipiv )
                zhptrf_( Upper, n, a + ap.Offset, p, out info, One );
            return info;
        }
        public static unsafe int SymFact( int n, FloatComplexDataBlock ap, int[] ipiv )
        {
            // Single-precision Hermitian form.
            int info;
            fixed ( FloatComplex* a = ap.Data ) fixed ( int* p = ipiv )
                chptrf_( Upper, n, a + ap.Offset, p, out info, One );
            return info;
        }

        public static unsafe int SolveSymFromFact( int n, int nrhs, DoubleDataBlock ap, int[] ipiv, DoubleDataBlock b, int ldb )
        {
            int info;
            // ipiv goes to ?sptrs exactly as SymFact left it, without Plus1, so the caller must
            // not have converted it. b is overwritten with X.
            fixed ( double* a = ap.Data, x = b.Data ) fixed ( int* p = ipiv )
                dsptrs_( Upper, n, nrhs, a + ap.Offset, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveSymFromFact( int n, int nrhs, FloatDataBlock ap, int[] ipiv, FloatDataBlock b, int ldb )
        {
            int info;
            // Single-precision form of the same solve.
            fixed ( float* a = ap.Data, x = b.Data ) fixed ( int* p = ipiv )
                ssptrs_( Upper, n, nrhs, a + ap.Offset, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveSymFromFact( int n, int nrhs, DoubleComplexDataBlock ap, int[] ipiv, DoubleComplexDataBlock b, int ldb )
        {
            int info;
            // Hermitian solve through ?hptrs with the factor from the complex SymFact.
            fixed ( DoubleComplex* a = ap.Data, x = b.Data ) fixed ( int* p = ipiv )
                zhptrs_( Upper, n, nrhs, a + ap.Offset, p, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveSymFromFact( int n, int nrhs, FloatComplexDataBlock ap, int[] ipiv, FloatComplexDataBlock b, int ldb )
        {
            int info;
            // Single-precision Hermitian form.
            fixed ( FloatComplex* a = ap.Data, x = b.Data ) fixed ( int* p = ipiv )
                chptrs_( Upper, n, nrhs, a + ap.Offset, p, x + b.Offset, ldb, out info, One );
            return info;
        }

        /// <summary>Overwrites the packed factor with the packed inverse. info > 0: singular.</summary>
        public static unsafe int InverseFromSymFact( int n, DoubleDataBlock ap, int[] ipiv )
        {
            int info;
            // Workspace is n elements. The packed factor in ap is replaced by the packed upper
            // triangle of the inverse, so any solve that needs the factor must happen before this
            // call or use a copy.
            fixed ( double* a = ap.Data, w = new double[n] ) fixed ( int* p = ipiv )
                dsptri_( Upper, n, a + ap.Offset, p, w, out info, One );
            return info;
        }
        public static unsafe int InverseFromSymFact( int n, FloatDataBlock ap, int[] ipiv )
        {
            int info;
            // Single-precision form; after it returns, ap no longer holds a factor.
            fixed ( float* a = ap.Data, w = new float[n] ) fixed ( int* p = ipiv )
                ssptri_( Upper, n, a + ap.Offset, p, w, out info, One );
            return info;
        }
        public static unsafe int InverseFromSymFact( int n, DoubleComplexDataBlock ap, int[] ipiv )
        {
            int info;
            // Hermitian inverse through ?hptri, result packed in the same upper layout.
            fixed ( DoubleComplex* a = ap.Data, w = new DoubleComplex[n] ) fixed ( int* p = ipiv )
                zhptri_( Upper, n, a + ap.Offset, p, w, out info, One );
            return info;
        }
        public static unsafe int InverseFromSymFact( int n, FloatComplexDataBlock ap, int[] ipiv )
        {
            int info;
            // Single-precision Hermitian form.
            fixed ( FloatComplex* a = ap.Data, w = new FloatComplex[n] ) fixed ( int* p = ipiv )
                chptri_( Upper, n, a + ap.Offset, p, w, out info, One );
            return info;
        }

        /// <summary>Reciprocal 1-norm condition estimate; negative is info for a bad argument.</summary>
        public static unsafe double CondNumberFromSymFact( int n, DoubleDataBlock ap, int[] ipiv, double anorm )
        {
            // -5 because ANORM is the fifth argument of ?spcon (UPLO, N, AP, IPIV, ANORM).
            if ( anorm < 0 ) return -5;
            int info;
            double rcond;
            // Real ?spcon needs 2n doubles and n integers; ipiv goes through unconverted.
            fixed ( double* a = ap.Data, w = new double[2 * n] ) fixed ( int* p = ipiv, iw = new int[n] )
                dspcon_( Upper, n, a + ap.Offset, p, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromSymFact( int n, FloatDataBlock ap, int[] ipiv, float anorm )
        {
            if ( anorm < 0 ) return -5;
            int info;
            float rcond;
            // Single-precision form with the same -5 value and workspace sizes.
            fixed ( float* a = ap.Data, w = new float[2 * n] ) fixed ( int* p = ipiv, iw = new int[n] )
                sspcon_( Upper, n, a + ap.Offset, p, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe double CondNumberFromSymFact( int n, DoubleComplexDataBlock ap, int[] ipiv, double anorm )
        {
            if ( anorm < 0 ) return -5;
            int info;
            double rcond;
            // Complex ?hpcon needs only 2n complex workspace.
            fixed ( DoubleComplex* a = ap.Data, w = new DoubleComplex[2 * n] ) fixed ( int* p = ipiv )
                zhpcon_( Upper, n, a + ap.Offset, p, anorm, out rcond, w, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromSymFact( int n, FloatComplexDataBlock ap, int[] ipiv, float anorm )
        {
            if ( anorm < 0 ) return -5;
            int info;
            float rcond;
            // Single-precision Hermitian form.
            fixed ( FloatComplex* a = ap.Data, w = new FloatComplex[2 * n] ) fixed ( int* p = ipiv )
                chpcon_( Upper, n, a + ap.Offset, p, anorm, out rcond, w, out info, One );
            return info < 0 ? info : rcond;
        }

        #endregion

        #region Positive definite, packed (?pptrf, ?pptrs, ?pptri, ?ppcon)

        // Packed upper triangle column by column (LAPACK 'U'); the factor is U with A = U'U.

        [DllImport( Lapack )] private static extern unsafe void dpptrf_( in sbyte uplo, in int n, double* ap, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void spptrf_( in sbyte uplo, in int n, float* ap, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zpptrf_( in sbyte uplo, in int n, DoubleComplex* ap, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cpptrf_( in sbyte uplo, in int n, FloatComplex* ap, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dpptrs_( in sbyte uplo, in int n, in int nrhs, double* ap, double* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void spptrs_( in sbyte uplo, in int n, in int nrhs, float* ap, float* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zpptrs_( in sbyte uplo, in int n, in int nrhs, DoubleComplex* ap, DoubleComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cpptrs_( in sbyte uplo, in int n, in int nrhs, FloatComplex* ap, FloatComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dpptri_( in sbyte uplo, in int n, double* ap, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void spptri_( in sbyte uplo, in int n, float* ap, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zpptri_( in sbyte uplo, in int n, DoubleComplex* ap, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cpptri_( in sbyte uplo, in int n, FloatComplex* ap, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dppcon_( in sbyte uplo, in int n, double* ap, in double anorm, out double rcond, double* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void sppcon_( in sbyte uplo, in int n, float* ap, in float anorm, out float rcond, float* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zppcon_( in sbyte uplo, in int n, DoubleComplex* ap, in double anorm, out double rcond, DoubleComplex* work, double* rwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cppcon_( in sbyte uplo, in int n, FloatComplex* ap, in float anorm, out float rcond, FloatComplex* work, float* rwork, out int info, UIntPtr l1 );

        /// <summary>Cholesky of a packed positive definite matrix, in place. info > 0: not PD.</summary>
        public static unsafe int SymPDFact( int n, DoubleDataBlock ap )
        {
            // info > 0 means the leading minor of order info is not positive definite and the
            // factorization stopped there, leaving ap only partly overwritten; such a block is not
            // a usable factor for the solve, inverse or condition wrappers.
            int info;
            fixed ( double* a = ap.Data ) dpptrf_( Upper, n, a + ap.Offset, out info, One );
            return info;
        }
        public static unsafe int SymPDFact( int n, FloatDataBlock ap )
        {
            int info;
            // Single-precision form of the same packed Cholesky.
            fixed ( float* a = ap.Data ) spptrf_( Upper, n, a + ap.Offset, out info, One );
            return info;
        }
        public static unsafe int SymPDFact( int n, DoubleComplexDataBlock ap )
        {
            int info;
            // Complex form; A = U^H U for Hermitian positive definite data.
            fixed ( DoubleComplex* a = ap.Data ) zpptrf_( Upper, n, a + ap.Offset, out info, One );
            return info;
        }
        public static unsafe int SymPDFact( int n, FloatComplexDataBlock ap )
        {
            int info;
            // Single-precision complex form.
            fixed ( FloatComplex* a = ap.Data ) cpptrf_( Upper, n, a + ap.Offset, out info, One );
            return info;
        }

        public static unsafe int SolveSymPDFromFact( int n, int nrhs, DoubleDataBlock ap, DoubleDataBlock b, int ldb )
        {
            int info;
            // No pivots: the factor U alone solves the system by two triangular solves,
            // overwriting b with X.
            fixed ( double* a = ap.Data, x = b.Data ) dpptrs_( Upper, n, nrhs, a + ap.Offset, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveSymPDFromFact( int n, int nrhs, FloatDataBlock ap, FloatDataBlock b, int ldb )
        {
            int info;
            // Single-precision form; ap must come from the float SymPDFact.
            fixed ( float* a = ap.Data, x = b.Data ) spptrs_( Upper, n, nrhs, a + ap.Offset, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveSymPDFromFact( int n, int nrhs, DoubleComplexDataBlock ap, DoubleComplexDataBlock b, int ldb )
        {
            int info;
            // Complex form using the conjugate transpose of U in the first triangular solve.
            fixed ( DoubleComplex* a = ap.Data, x = b.Data ) zpptrs_( Upper, n, nrhs, a + ap.Offset, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveSymPDFromFact( int n, int nrhs, FloatComplexDataBlock ap, FloatComplexDataBlock b, int ldb )
        {
            int info;
            // Single-precision complex form.
            fixed ( FloatComplex* a = ap.Data, x = b.Data ) cpptrs_( Upper, n, nrhs, a + ap.Offset, x + b.Offset, ldb, out info, One );
            return info;
        }

        /// <summary>Overwrites the packed Cholesky factor with the packed inverse. info > 0: singular.</summary>
        public static unsafe int InverseFromSymPDFact( int n, DoubleDataBlock ap )
        {
            int info;
            // ?pptri works from the factor SymPDFact produced, not from the original matrix, so
            // the required order is SymPDFact, then this call; the factor is replaced by the
            // packed inverse.
            fixed ( double* a = ap.Data ) dpptri_( Upper, n, a + ap.Offset, out info, One );
            return info;
        }
        public static unsafe int InverseFromSymPDFact( int n, FloatDataBlock ap )
        {
            int info;
            // Single-precision form; info > 0 means a zero diagonal entry in U.
            fixed ( float* a = ap.Data ) spptri_( Upper, n, a + ap.Offset, out info, One );
            return info;
        }
        public static unsafe int InverseFromSymPDFact( int n, DoubleComplexDataBlock ap )
        {
            int info;
            // Complex form; the result is the packed upper triangle of the Hermitian inverse.
            fixed ( DoubleComplex* a = ap.Data ) zpptri_( Upper, n, a + ap.Offset, out info, One );
            return info;
        }
        public static unsafe int InverseFromSymPDFact( int n, FloatComplexDataBlock ap )
        {
            int info;
            // Single-precision complex form.
            fixed ( FloatComplex* a = ap.Data ) cpptri_( Upper, n, a + ap.Offset, out info, One );
            return info;
        }

        /// <summary>Reciprocal 1-norm condition estimate; negative is info for a bad argument.</summary>
        public static unsafe double CondNumberFromSymPDFact( int n, DoubleDataBlock ap, double anorm )
        {
            // -4 because ANORM is the fourth argument of ?ppcon (UPLO, N, AP, ANORM).
            if ( anorm < 0 ) return -4;
            int info;
            double rcond;
            // Real ?ppcon needs 3n doubles and n integers; for n = 8 that is 24 and 8.
            fixed ( double* a = ap.Data, w = new double[3 * n] ) fixed ( int* iw = new int[n] )
                dppcon_( Upper, n, a + ap.Offset, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromSymPDFact( int n, FloatDataBlock ap, float anorm )
        {
            // Single-precision form with the same -4 value.
            if ( anorm < 0 ) return -4;
            int info;
            float rcond;
            fixed ( float* a = ap.Data, w = new float[3 * n] ) fixed ( int* iw = new int[n] )
                sppcon_( Upper, n, a + ap.Offset, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe double CondNumberFromSymPDFact( int n, DoubleComplexDataBlock ap, double anorm )
        {
            if ( anorm < 0 ) return -4;
            int info;
            double rcond;
            // Complex ?ppcon needs 2n complex entries and n reals instead.
            fixed ( DoubleComplex* a = ap.Data, w = new DoubleComplex[2 * n] ) fixed ( double* rw = new double[n] )
                zppcon_( Upper, n, a + ap.Offset, anorm, out rcond, w, rw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromSymPDFact( int n, FloatComplexDataBlock ap, float anorm )
        {
            if ( anorm < 0 ) return -4;
            int info;
            float rcond;
            // Single-precision complex form.
            fixed ( FloatComplex* a = ap.Data, w = new FloatComplex[2 * n] ) fixed ( float* rw = new float[n] )
                cppcon_( Upper, n, a + ap.Offset, anorm, out rcond, w, rw, out info, One );
            return info < 0 ? info : rcond;
        }

        #endregion

        #region Positive definite, banded (?pbtrf, ?pbtrs, ?pbcon)

        // LAPACK 'U' band storage: ldab >= kd+1, A(i,j) (i <= j) in row kd+i-j of column j, so the
        // main diagonal is the last row.

        [DllImport( Lapack )] private static extern unsafe void dpbtrf_( in sbyte uplo, in int n, in int kd, double* ab, in int ldab, out int info, UIntPtr l1 );
        /// <summary>
        /// ab holds n columns of ldab entries each from its offset; only the top ldab = kd+1 rows
        /// are read.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void spbtrf_( in sbyte uplo, in int n, in int kd, float* ab, in int ldab, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zpbtrf_( in sbyte uplo, in int n, in int kd, DoubleComplex* ab, in int ldab, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cpbtrf_( in sbyte uplo, in int n, in int kd, FloatComplex* ab, in int ldab, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dpbtrs_( in sbyte uplo, in int n, in int kd, in int nrhs, double* ab, in int ldab, double* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void spbtrs_( in sbyte uplo, in int n, in int kd, in int nrhs, float* ab, in int ldab, float* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zpbtrs_( in sbyte uplo, in int n, in int kd, in int nrhs, DoubleComplex* ab, in int ldab, DoubleComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cpbtrs_( in sbyte uplo, in int n, in int kd, in int nrhs, FloatComplex* ab, in int ldab, FloatComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dpbcon_( in sbyte uplo, in int n, in int kd, double* ab, in int ldab, in double anorm, out double rcond, double* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void spbcon_( in sbyte uplo, in int n, in int kd, float* ab, in int ldab, in float anorm, out float rcond, float* work, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zpbcon_( in sbyte uplo, in int n, in int kd, DoubleComplex* ab, in int ldab, in double anorm, out double rcond, DoubleComplex* work, double* rwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cpbcon_( in sbyte uplo, in int n, in int kd, FloatComplex* ab, in int ldab, in float anorm, out float rcond, FloatComplex* work, float* rwork, out int info, UIntPtr l1 );

        /// <summary>Cholesky of a positive definite band matrix, in place. info > 0: not PD.</summary>
        public static unsafe int SymPDBandFact( int n, int kd, DoubleDataBlock ab, int ldab )
        {
            int info;
            // Example with kd = 2 and ldab = 3: A(j,j) is at ab.Offset + 3j + 2 and A(j-1,j) at
            // ab.Offset + 3j + 1. info > 0 means the leading minor of order info is not positive
            // definite and the factorization stopped there.
            fixed ( double* a = ab.Data ) dpbtrf_( Upper, n, kd, a + ab.Offset, ldab, out info, One );
            return info;
        }
        public static unsafe int SymPDBandFact( int n, int kd, FloatDataBlock ab, int ldab )
        {
            int info;
            // Single-precision form of the same band Cholesky.
            fixed ( float* a = ab.Data ) spbtrf_( Upper, n, kd, a + ab.Offset, ldab, out info, One );
            return info;
        }
        public static unsafe int SymPDBandFact( int n, int kd, DoubleComplexDataBlock ab, int ldab )
        {
            int info;
            // Complex form; the diagonal row is read as real values.
            fixed ( DoubleComplex* a = ab.Data ) zpbtrf_( Upper, n, kd, a + ab.Offset, ldab, out info, One );
            return info;
        }
        public static unsafe int SymPDBandFact( int n, int kd, FloatComplexDataBlock ab, int ldab )
        {
            int info;
            // Single-precision complex form.
            fixed ( FloatComplex* a = ab.Data ) cpbtrf_( Upper, n, kd, a + ab.Offset, ldab, out info, One );
            return info;
        }

        public static unsafe int SolveFromSymPDBandFact( int n, int kd, int nrhs, DoubleDataBlock ab, int ldab, DoubleDataBlock b, int ldb )
        {
            int info;
            // Uses the band factor from SymPDBandFact with the same n, kd and ldab; b is
            // overwritten with X, no pivots are involved.
            fixed ( double* a = ab.Data, x = b.Data ) dpbtrs_( Upper, n, kd, nrhs, a + ab.Offset, ldab, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveFromSymPDBandFact( int n, int kd, int nrhs, FloatDataBlock ab, int ldab, FloatDataBlock b, int ldb )
        {
            int info;
            // Single-precision form.
            fixed ( float* a = ab.Data, x = b.Data ) spbtrs_( Upper, n, kd, nrhs, a + ab.Offset, ldab, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveFromSymPDBandFact( int n, int kd, int nrhs, DoubleComplexDataBlock ab, int ldab, DoubleComplexDataBlock b, int ldb )
        {
            int info;
            // Complex form of the band solve.
            fixed ( DoubleComplex* a = ab.Data, x = b.Data ) zpbtrs_( Upper, n, kd, nrhs, a + ab.Offset, ldab, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveFromSymPDBandFact( int n, int kd, int nrhs, FloatComplexDataBlock ab, int ldab, FloatComplexDataBlock b, int ldb )
        {
            int info;
            // Single-precision complex form.
            fixed ( FloatComplex* a = ab.Data, x = b.Data ) cpbtrs_( Upper, n, kd, nrhs, a + ab.Offset, ldab, x + b.Offset, ldb, out info, One );
            return info;
        }

        /// <summary>Reciprocal 1-norm condition estimate; negative is info for a bad argument.</summary>
        public static unsafe double CondNumberFromSymPDBandFact( int n, int kd, DoubleDataBlock ab, int ldab, double anorm )
        {
            // -6 because ANORM is the sixth argument of ?pbcon (UPLO, N, KD, AB, LDAB, ANORM).
            if ( anorm < 0 ) return -6;
            int info;
            double rcond;
            // Real ?pbcon needs 3n doubles and n integers.
            fixed ( double* a = ab.Data, w = new double[3 * n] ) fixed ( int* iw = new int[n] )
                dpbcon_( Upper, n, kd, a + ab.Offset, ldab, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromSymPDBandFact( int n, int kd, FloatDataBlock ab, int ldab, float anorm )
        {
            // Single-precision form with the same -6 value.
            if ( anorm < 0 ) return -6;
            int info;
            float rcond;
            fixed ( float* a = ab.Data, w = new float[3 * n] ) fixed ( int* iw = new int[n] )
                spbcon_( Upper, n, kd, a + ab.Offset, ldab, anorm, out rcond, w, iw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe double CondNumberFromSymPDBandFact( int n, int kd, DoubleComplexDataBlock ab, int ldab, double anorm )
        {
            if ( anorm < 0 ) return -6;
            int info;
            double rcond;
            // Complex ?pbcon needs 2n complex entries and n reals.
            fixed ( DoubleComplex* a = ab.Data, w = new DoubleComplex[2 * n] ) fixed ( double* rw = new double[n] )
                zpbcon_( Upper, n, kd, a + ab.Offset, ldab, anorm, out rcond, w, rw, out info, One );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromSymPDBandFact( int n, int kd, FloatComplexDataBlock ab, int ldab, float anorm )
        {
            if ( anorm < 0 ) return -6;
            int info;
            float rcond;
            // Single-precision complex form.
            fixed ( FloatComplex* a = ab.Data, w = new FloatComplex[2 * n] ) fixed ( float* rw = new float[n] )
                cpbcon_( Upper, n, kd, a + ab.Offset, ldab, anorm, out rcond, w, rw, out info, One );
            return info < 0 ? info : rcond;
        }

        #endregion

        #region Positive definite, tridiagonal (?pttrf, ?pttrs, ?ptcon)

        // d: the real main diagonal (n), e: the subdiagonal (n-1), both contiguous; A = L D L'.

        [DllImport( Lapack )] private static extern unsafe void dpttrf_( in int n, double* d, double* e, out int info );
        /// <summary>
        /// None of these imports has a character argument except complex ?pttrs, which takes uplo
        /// and therefore a hidden length.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void spttrf_( in int n, float* d, float* e, out int info );
        [DllImport( Lapack )] private static extern unsafe void zpttrf_( in int n, double* d, DoubleComplex* e, out int info );
        [DllImport( Lapack )] private static extern unsafe void cpttrf_( in int n, float* d, FloatComplex* e, out int info );
        [DllImport( Lapack )] private static extern unsafe void dpttrs_( in int n, in int nrhs, double* d, double* e, double* b, in int ldb, out int info );
        [DllImport( Lapack )] private static extern unsafe void spttrs_( in int n, in int nrhs, float* d, float* e, float* b, in int ldb, out int info );
        [DllImport( Lapack )] private static extern unsafe void zpttrs_( in sbyte uplo, in int n, in int nrhs, double* d, DoubleComplex* e, DoubleComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cpttrs_( in sbyte uplo, in int n, in int nrhs, float* d, FloatComplex* e, FloatComplex* b, in int ldb, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void dptcon_( in int n, double* d, double* e, in double anorm, out double rcond, double* work, out int info );
        [DllImport( Lapack )] private static extern unsafe void sptcon_( in int n, float* d, float* e, in float anorm, out float rcond, float* work, out int info );
        [DllImport( Lapack )] private static extern unsafe void zptcon_( in int n, double* d, DoubleComplex* e, in double anorm, out double rcond, double* rwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void cptcon_( in int n, float* d, FloatComplex* e, in float anorm, out float rcond, float* rwork, out int info );

        /// <summary>L D L' of a positive definite tridiagonal matrix, in place. info > 0: not PD.</summary>
        public static unsafe int SymPDTriDiagFact( int n, DoubleDataBlock d, DoubleDataBlock e )
        {
            int info;
            // d is real for every variant and e matches the data type. On return d holds the
            // diagonal of D and e the subdiagonal of L. info = k with k < n means the
            // factorization stopped at step k; info = n means it finished but D(n) is not
            // positive.
            fixed ( double* pd = d.Data, pe = e.Data ) dpttrf_( n, pd + d.Offset, pe + e.Offset, out info );
            return info;
        }
        public static unsafe int SymPDTriDiagFact( int n, FloatDataBlock d, FloatDataBlock e )
        {
            int info;
            // Single-precision form of the same L D L' factorization.
            fixed ( float* pd = d.Data, pe = e.Data ) spttrf_( n, pd + d.Offset, pe + e.Offset, out info );
            return info;
        }
        public static unsafe int SymPDTriDiagFact( int n, DoubleDataBlock d, DoubleComplexDataBlock e )
        {
            int info;
            // Complex form: real diagonal, complex subdiagonal, two separate fixed statements
            // because the element types differ.
            fixed ( double* pd = d.Data ) fixed ( DoubleComplex* pe = e.Data ) zpttrf_( n, pd + d.Offset, pe + e.Offset, out info );
            return info;
        }
        public static unsafe int SymPDTriDiagFact( int n, FloatDataBlock d, FloatComplexDataBlock e )
        {
            int info;
            // Single-precision complex form.
            fixed ( float* pd = d.Data ) fixed ( FloatComplex* pe = e.Data ) cpttrf_( n, pd + d.Offset, pe + e.Offset, out info );
            return info;
        }

        /// <summary>Solves A X = B in place in b; e is the subdiagonal (LAPACK 'L' for complex).</summary>
        public static unsafe int SolveSymPDTriDiagFromFact( int n, int nrhs, DoubleDataBlock d, DoubleDataBlock e, DoubleDataBlock b, int ldb )
        {
            int info;
            // Real ?pttrs has no uplo argument, so no hidden length is passed; b is overwritten
            // with X.
            fixed ( double* pd = d.Data, pe = e.Data, x = b.Data ) dpttrs_( n, nrhs, pd + d.Offset, pe + e.Offset, x + b.Offset, ldb, out info );
            return info;
        }
        public static unsafe int SolveSymPDTriDiagFromFact( int n, int nrhs, FloatDataBlock d, FloatDataBlock e, FloatDataBlock b, int ldb )
        {
            int info;
            // Single-precision form.
            fixed ( float* pd = d.Data, pe = e.Data, x = b.Data ) spttrs_( n, nrhs, pd + d.Offset, pe + e.Offset, x + b.Offset, ldb, out info );
            return info;
        }
        public static unsafe int SolveSymPDTriDiagFromFact( int n, int nrhs, DoubleDataBlock d, DoubleComplexDataBlock e, DoubleComplexDataBlock b, int ldb )
        {
            int info;
            fixed ( double* pd = d.Data ) fixed ( DoubleComplex* pe = e.Data, x = b.Data )
                zpttrs_( (sbyte)'L', n, nrhs, pd + d.Offset, pe + e.Offset, x + b.Offset, ldb, out info, One );
            return info;
        }
        public static unsafe int SolveSymPDTriDiagFromFact( int n, int nrhs, FloatDataBlock d, FloatComplexDataBlock e, FloatComplexDataBlock b, int ldb )
        {
            int info;
            fixed ( float* pd = d.Data ) fixed ( FloatComplex* pe = e.Data, x = b.Data )
                cpttrs_( (sbyte)'L', n, nrhs, pd + d.Offset, pe + e.Offset, x + b.Offset, ldb, out info, One );
            return info;
        }

        /// <summary>Reciprocal 1-norm condition estimate; negative is info for a bad argument.</summary>
        public static unsafe double CondNumberFromSymPDTriDiagFact( int n, DoubleDataBlock d, DoubleDataBlock e, double anorm )
        {
            // -4 because ANORM is the fourth argument of ?ptcon (N, D, E, ANORM).
            if ( anorm < 0 ) return -4;
            int info;
            double rcond;
            // Workspace is n doubles; for n = 100 that is 100.
            fixed ( double* pd = d.Data, pe = e.Data, w = new double[n] ) dptcon_( n, pd + d.Offset, pe + e.Offset, anorm, out rcond, w, out info );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromSymPDTriDiagFact( int n, FloatDataBlock d, FloatDataBlock e, float anorm )
        {
            if ( anorm < 0 ) return -4;
            int info;
            float rcond;
            // Single-precision form with the same -4 value.
            fixed ( float* pd = d.Data, pe = e.Data, w = new float[n] ) sptcon_( n, pd + d.Offset, pe + e.Offset, anorm, out rcond, w, out info );
            return info < 0 ? info : rcond;
        }
        public static unsafe double CondNumberFromSymPDTriDiagFact( int n, DoubleDataBlock d, DoubleComplexDataBlock e, double anorm )
        {
            if ( anorm < 0 ) return -4;
            int info;
            double rcond;
            // Complex ?ptcon takes n reals as rwork and no complex workspace.
            fixed ( double* pd = d.Data, w = new double[n] ) fixed ( DoubleComplex* pe = e.Data )
                zptcon_( n, pd + d.Offset, pe + e.Offset, anorm, out rcond, w, out info );
            return info < 0 ? info : rcond;
        }
        public static unsafe float CondNumberFromSymPDTriDiagFact( int n, FloatDataBlock d, FloatComplexDataBlock e, float anorm )
        {
            if ( anorm < 0 ) return -4;
            int info;
            float rcond;
            // Single-precision complex form.
            fixed ( float* pd = d.Data, w = new float[n] ) fixed ( FloatComplex* pe = e.Data )
                cptcon_( n, pd + d.Offset, pe + e.Offset, anorm, out rcond, w, out info );
            return info < 0 ? info : rcond;
        }

        #endregion

        #region QR (?geqrf, ?geqp3, ?orgqr/?ungqr, ?ormqr/?unmqr) and ?trmv

        /// <summary>
        /// ?geqrf, ?geqp3, ?orgqr/?ungqr and ?ormqr/?unmqr all accept lwork = -1 as a size query,
        /// which the wrappers use before each real call.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void dgeqrf_( in int m, in int n, double* a, in int lda, double* tau, double* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void sgeqrf_( in int m, in int n, float* a, in int lda, float* tau, float* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void zgeqrf_( in int m, in int n, DoubleComplex* a, in int lda, DoubleComplex* tau, DoubleComplex* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void cgeqrf_( in int m, in int n, FloatComplex* a, in int lda, FloatComplex* tau, FloatComplex* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void dgeqp3_( in int m, in int n, double* a, in int lda, int* jpvt, double* tau, double* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void sgeqp3_( in int m, in int n, float* a, in int lda, int* jpvt, float* tau, float* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void zgeqp3_( in int m, in int n, DoubleComplex* a, in int lda, int* jpvt, DoubleComplex* tau, DoubleComplex* work, in int lwork, double* rwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void cgeqp3_( in int m, in int n, FloatComplex* a, in int lda, int* jpvt, FloatComplex* tau, FloatComplex* work, in int lwork, float* rwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void dorgqr_( in int m, in int n, in int k, double* a, in int lda, double* tau, double* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void sorgqr_( in int m, in int n, in int k, float* a, in int lda, float* tau, float* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void zungqr_( in int m, in int n, in int k, DoubleComplex* a, in int lda, DoubleComplex* tau, DoubleComplex* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void cungqr_( in int m, in int n, in int k, FloatComplex* a, in int lda, FloatComplex* tau, FloatComplex* work, in int lwork, out int info );
        [DllImport( Lapack )] private static extern unsafe void dormqr_( in sbyte side, in sbyte trans, in int m, in int n, in int k, double* a, in int lda, double* tau, double* c, in int ldc, double* work, in int lwork, out int info, UIntPtr l1, UIntPtr l2 );
        [DllImport( Lapack )] private static extern unsafe void sormqr_( in sbyte side, in sbyte trans, in int m, in int n, in int k, float* a, in int lda, float* tau, float* c, in int ldc, float* work, in int lwork, out int info, UIntPtr l1, UIntPtr l2 );
        [DllImport( Lapack )] private static extern unsafe void zunmqr_( in sbyte side, in sbyte trans, in int m, in int n, in int k, DoubleComplex* a, in int lda, DoubleComplex* tau, DoubleComplex* c, in int ldc, DoubleComplex* work, in int lwork, out int info, UIntPtr l1, UIntPtr l2 );
        [DllImport( Lapack )] private static extern unsafe void cunmqr_( in sbyte side, in sbyte trans, in int m, in int n, in int k, FloatComplex* a, in int lda, FloatComplex* tau, FloatComplex* c, in int ldc, FloatComplex* work, in int lwork, out int info, UIntPtr l1, UIntPtr l2 );
        /// <summary>
        /// BLAS ?trmv has no info argument, so TriangularProduct returns nothing; its three hidden
        /// lengths belong to uplo, trans and diag.
        /// </summary>
        [DllImport( Blas )] private static extern unsafe void dtrmv_( in sbyte uplo, in sbyte trans, in sbyte diag, in int n, double* a, in int lda, double* x, in int incx, UIntPtr l1, UIntPtr l2, UIntPtr l3 );
        [DllImport( Blas )] private static extern unsafe void strmv_( in sbyte uplo, in sbyte trans, in sbyte diag, in int n, float* a, in int lda, float* x, in int incx, UIntPtr l1, UIntPtr l2, UIntPtr l3 );
        [DllImport( Blas )] private static extern unsafe void ztrmv_( in sbyte uplo, in sbyte trans, in sbyte diag, in int n, DoubleComplex* a, in int lda, DoubleComplex* x, in int incx, UIntPtr l1, UIntPtr l2, UIntPtr l3 );
        [DllImport( Blas )] private static extern unsafe void ctrmv_( in sbyte uplo, in sbyte trans, in sbyte diag, in int n, FloatComplex* a, in int lda, FloatComplex* x, in int incx, UIntPtr l1, UIntPtr l2, UIntPtr l3 );

        /// <summary>Householder QR in place: R above the diagonal, reflectors below, scalars in tau.</summary>
        public static unsafe int QRDecomp( int m, int n, DoubleDataBlock a, int lda, DoubleDataBlock tau )
        {
            // tau must hold min(m,n) scalars from its offset, for example 3 for a 5 x 3 matrix.
            int info;
            double q;
            fixed ( double* pa = a.Data, pt = tau.Data )
            {
                // With lwork = -1 this call only writes the optimal size into q; the second call
                // does the factorization in a buffer of that size. Both sit inside one fixed
                // block, so pa and pt stay valid across them, and the info from the query is
                // overwritten by the real call.
                dgeqrf_( m, n, pa + a.Offset, lda, pt + tau.Offset, &q, -1, out info );
                fixed ( double* w = new double[Lwork( q )] ) dgeqrf_( m, n, pa + a.Offset, lda, pt + tau.Offset, w, Lwork( q ), out info );
            }
            return info;
        }
        public static unsafe int QRDecomp( int m, int n, FloatDataBlock a, int lda, FloatDataBlock tau )
        {
            int info;
            float q;
            fixed ( float* pa = a.Data, pt = tau.Data )
            {
                // Single-precision form of the query-then-run pattern.
                sgeqrf_( m, n, pa + a.Offset, lda, pt + tau.Offset, &q, -1, out info );
                fixed ( float* w = new float[Lwork( q )] ) sgeqrf_( m, n, pa + a.Offset, lda, pt + tau.Offset, w, Lwork( q ), out info );
            }
            return info;
        }
        public static unsafe int QRDecomp( int m, int n, DoubleComplexDataBlock a, int lda, DoubleComplexDataBlock tau )
        {
            int info;
            DoubleComplex q;
            fixed ( DoubleComplex* pa = a.Data, pt = tau.Data )
            {
                // Complex routines report the workspace size in the real part of the first work
                // element, hence q.Real below.
                zgeqrf_( m, n, pa + a.Offset, lda, pt + tau.Offset, &q, -1, out info );
                fixed ( DoubleComplex* w = new DoubleComplex[Lwork( q.Real )] ) zgeqrf_( m, n, pa + a.Offset, lda, pt + tau.Offset, w, Lwork( q.Real ), out info );
            }
            return info;
        }
        public static unsafe int QRDecomp( int m, int n, FloatComplexDataBlock a, int lda, FloatComplexDataBlock tau )
        {
            int info;
            FloatComplex q;
            fixed ( FloatComplex* pa = a.Data, pt = tau.Data )
            {
                // Single-precision complex form.
                cgeqrf_( m, n, pa + a.Offset, lda, pt + tau.Offset, &q, -1, out info );
                fixed ( FloatComplex* w = new FloatComplex[Lwork( q.Real )] ) cgeqrf_( m, n, pa + a.Offset, lda, pt + tau.Offset, w, Lwork( q.Real ), out info );
            }
            return info;
        }

        /// <summary>
        /// QR with column pivoting. On entry jpvt[j] != 0 keeps column j in front (LAPACK's rule);
        /// on exit jpvt[j] is the 0-based index of the column of A that became column j of A P.
        /// </summary>
        public static unsafe int QRDecompWithPivoting( int m, int n, DoubleDataBlock a, int lda, int[] jpvt, DoubleDataBlock tau )
        {
            int info;
            double q;
            fixed ( double* pa = a.Data, pt = tau.Data ) fixed ( int* p = jpvt )
            {
                // jpvt goes in unconverted: a nonzero entry marks a column that stays in front and
                // zero a free one; LAPACK writes 1-based column indices back into the same array.
                dgeqp3_( m, n, pa + a.Offset, lda, p, pt + tau.Offset, &q, -1, out info );
                fixed ( double* w = new double[Lwork( q )] ) dgeqp3_( m, n, pa + a.Offset, lda, p, pt + tau.Offset, w, Lwork( q ), out info );
            }
            // Converted only when info is 0; ?geqp3 reports no positive info, so a nonzero info
            // leaves jpvt 1-based.
            if ( info == 0 ) Minus1( jpvt );
            return info;
        }
        public static unsafe int QRDecompWithPivoting( int m, int n, FloatDataBlock a, int lda, int[] jpvt, FloatDataBlock tau )
        {
            int info;
            float q;
            fixed ( float* pa = a.Data, pt = tau.Data ) fixed ( int* p = jpvt )
            {
                // Single-precision form of the pivoted QR with the same jpvt rules.
                sgeqp3_( m, n, pa + a.Offset, lda, p, pt + tau.Offset, &q, -1, out info );
                fixed ( float* w = new float[Lwork( q )] ) sgeqp3_( m, n, pa + a.Offset, lda, p, pt + tau.Offset, w, Lwork( q ), out info );
            }
            if ( info == 0 ) Minus1( jpvt );
            return info;
        }
        public static unsafe int QRDecompWithPivoting( int m, int n, DoubleComplexDataBlock a, int lda, int[] jpvt, DoubleComplexDataBlock tau )
        {
            int info;
            DoubleComplex q;
            fixed ( DoubleComplex* pa = a.Data, pt = tau.Data ) fixed ( int* p = jpvt ) fixed ( double* rw = new double[2 * n] )
            {
                // The complex routine needs 2n reals as rwork, shared by the query and the real
                // call.
                zgeqp3_( m, n, pa + a.Offset, lda, p, pt + tau.Offset, &q, -1, rw, out info );
                fixed ( DoubleComplex* w = new DoubleComplex[Lwork( q.Real )] ) zgeqp3_( m, n, pa + a.Offset, lda, p, pt + tau.Offset, w, Lwork( q.Real ), rw, out info );
            }
            if ( info == 0 ) Minus1( jpvt );
            return info;
        }
        public static unsafe int QRDecompWithPivoting( int m, int n, FloatComplexDataBlock a, int lda, int[] jpvt, FloatComplexDataBlock tau )
        {
            int info;
            FloatComplex q;
            fixed ( FloatComplex* pa = a.Data, pt = tau.Data ) fixed ( int* p = jpvt ) fixed ( float* rw = new float[2 * n] )
            {
                // Single-precision complex form with 2n floats of rwork.
                cgeqp3_( m, n, pa + a.Offset, lda, p, pt + tau.Offset, &q, -1, rw, out info );
                fixed ( FloatComplex* w = new FloatComplex[Lwork( q.Real )] ) cgeqp3_( m, n, pa + a.Offset, lda, p, pt + tau.Offset, w, Lwork( q.Real ), rw, out info );
            }
            if ( info == 0 ) Minus1( jpvt );
            return info;
        }

        /// <summary>Overwrites the first n columns of a (m x n, holding k reflectors) with Q's.</summary>
        public static unsafe int GetQFromQR( int m, int n, int k, DoubleDataBlock a, int lda, DoubleDataBlock tau )
        {
            int info;
            double q;
            fixed ( double* pa = a.Data, pt = tau.Data )
            {
                // Expects a and tau from QRDecomp, with m >= n >= k. The explicit Q replaces the
                // reflectors and R in the first n columns, so any use of R must come first or work
                // on a copy.
                dorgqr_( m, n, k, pa + a.Offset, lda, pt + tau.Offset, &q, -1, out info );
                fixed ( double* w = new double[Lwork( q )] ) dorgqr_( m, n, k, pa + a.Offset, lda, pt + tau.Offset, w, Lwork( q ), out info );
            }
            return info;
        }
        public static unsafe int GetQFromQR( int m, int n, int k, FloatDataBlock a, int lda, FloatDataBlock tau )
        {
            int info;
            float q;
            fixed ( float* pa = a.Data, pt = tau.Data )
            {
                // Single-precision form.
                sorgqr_( m, n, k, pa + a.Offset, lda, pt + tau.Offset, &q, -1, out info );
                fixed ( float* w = new float[Lwork( q )] ) sorgqr_( m, n, k, pa + a.Offset, lda, pt + tau.Offset, w, Lwork( q ), out info );
            }
            return info;
        }
        public static unsafe int GetQFromQR( int m, int n, int k, DoubleComplexDataBlock a, int lda, DoubleComplexDataBlock tau )
        {
            int info;
            DoubleComplex q;
            fixed ( DoubleComplex* pa = a.Data, pt = tau.Data )
            {
                // Complex form through ?ungqr, giving a unitary Q.
                zungqr_( m, n, k, pa + a.Offset, lda, pt + tau.Offset, &q, -1, out info );
                fixed ( DoubleComplex* w = new DoubleComplex[Lwork( q.Real )] ) zungqr_( m, n, k, pa + a.Offset, lda, pt + tau.Offset, w, Lwork( q.Real ), out info );
            }
            return info;
        }
        public static unsafe int GetQFromQR( int m, int n, int k, FloatComplexDataBlock a, int lda, FloatComplexDataBlock tau )
        {
            int info;
            FloatComplex q;
            fixed ( FloatComplex* pa = a.Data, pt = tau.Data )
            {
                // Single-precision complex form.
                cungqr_( m, n, k, pa + a.Offset, lda, pt + tau.Offset, &q, -1, out info );
                fixed ( FloatComplex* w = new FloatComplex[Lwork( q.Real )] ) cungqr_( m, n, k, pa + a.Offset, lda, pt + tau.Offset, w, Lwork( q.Real ), out info );
            }
            return info;
        }

        /// <summary>Overwrites c (m x n) with op(Q) c (side 'L') or c op(Q) (side 'R').</summary>
        public static unsafe int MultiplyByQFromQR( sbyte side, sbyte trans, int m, int n, int k, DoubleDataBlock a, int lda, DoubleDataBlock tau, DoubleDataBlock c, int ldc )
        {
            int info;
            double q;
            fixed ( double* pa = a.Data, pt = tau.Data, pc = c.Data )
            {
                // side and trans each get their own hidden length. For side 'L' a needs lda >= m,
                // for side 'R' lda >= n; k is the number of reflectors stored in a. c is
                // overwritten with the product.
                dormqr_( side, trans, m, n, k, pa + a.Offset, lda, pt + tau.Offset, pc + c.Offset, ldc, &q, -1, out info, One, One );
                fixed ( double* w = new double[Lwork( q )] ) dormqr_( side, trans, m, n, k, pa + a.Offset, lda, pt + tau.Offset, pc + c.Offset, ldc, w, Lwork( q ), out info, One, One );
            }
            return info;
        }
        public static unsafe int MultiplyByQFromQR( sbyte side, sbyte trans, int m, int n, int k, FloatDataBlock a, int lda, FloatDataBlock tau, FloatDataBlock c, int ldc )
        {
            int info;
            float q;
            fixed ( float* pa = a.Data, pt = tau.Data, pc = c.Data )
            {
                // Single-precision form.
                sormqr_( side, trans, m, n, k, pa + a.Offset, lda, pt + tau.Offset, pc + c.Offset, ldc, &q, -1, out info, One, One );
                fixed ( float* w = new float[Lwork( q )] ) sormqr_( side, trans, m, n, k, pa + a.Offset, lda, pt + tau.Offset, pc + c.Offset, ldc, w, Lwork( q ), out info, One, One );
            }
            return info;
        }
        public static unsafe int MultiplyByQFromQR( sbyte side, sbyte trans, int m, int n, int k, DoubleComplexDataBlock a, int lda, DoubleComplexDataBlock tau, DoubleComplexDataBlock c, int ldc )
        {
            int info;
            DoubleComplex q;
            fixed ( DoubleComplex* pa = a.Data, pt = tau.Data, pc = c.Data )
            {
                // For complex data trans 'C' applies Q^H.
                zunmqr_( side, trans, m, n, k, pa + a.Offset, lda, pt + tau.Offset, pc + c.Offset, ldc, &q, -1, out info, One, One );
                fixed ( DoubleComplex* w = new DoubleComplex[Lwork( q.Real )] ) zunmqr_( side, trans, m, n, k, pa + a.Offset, lda, pt + tau.Offset, pc + c.Offset, ldc, w, Lwork( q.Real ), out info, One, One );
            }
            return info;
        }
        public static unsafe int MultiplyByQFromQR( sbyte side, sbyte trans, int m, int n, int k, FloatComplexDataBlock a, int lda, FloatComplexDataBlock tau, FloatComplexDataBlock c, int ldc )
        {
            int info;
            FloatComplex q;
            fixed ( FloatComplex* pa = a.Data, pt = tau.Data, pc = c.Data )
            {
                // Single-precision complex form.
                cunmqr_( side, trans, m, n, k, pa + a.Offset, lda, pt + tau.Offset, pc + c.Offset, ldc, &q, -1, out info, One, One );
                fixed ( FloatComplex* w = new FloatComplex[Lwork( q.Real )] ) cunmqr_( side, trans, m, n, k, pa + a.Offset, lda, pt + tau.Offset, pc + c.Offset, ldc, w, Lwork( q.Real ), out info, One, One );
            }
            return info;
        }

        /// <summary>x := op(T) x for the n x n triangle T of a (non-unit diagonal).</summary>
        public static unsafe void TriangularProduct( sbyte uplo, sbyte trans, int n, DoubleDataBlock a, int lda, DoubleDataBlock x, int incx )
        {
            // diag is fixed to 'N', so the stored diagonal of T is used; entries on the other side
            // of the diagonal are not read. With a negative incx BLAS walks x from the far end, so
            // x.Offset must still address the lowest element of the vector.
            fixed ( double* pa = a.Data, px = x.Data ) dtrmv_( uplo, trans, (sbyte)'N', n, pa + a.Offset, lda, px + x.Offset, incx, One, One, One );
        }
        public static unsafe void TriangularProduct( sbyte uplo, sbyte trans, int n, FloatDataBlock a, int lda, FloatDataBlock x, int incx )
        {
            // Single-precision form.
            fixed ( float* pa = a.Data, px = x.Data ) strmv_( uplo, trans, (sbyte)'N', n, pa + a.Offset, lda, px + x.Offset, incx, One, One, One );
        }
        public static unsafe void TriangularProduct( sbyte uplo, sbyte trans, int n, DoubleComplexDataBlock a, int lda, DoubleComplexDataBlock x, int incx )
        {
            // Complex form; trans 'C' multiplies by the conjugate transpose.
            fixed ( DoubleComplex* pa = a.Data, px = x.Data ) ztrmv_( uplo, trans, (sbyte)'N', n, pa + a.Offset, lda, px + x.Offset, incx, One, One, One );
        }
        public static unsafe void TriangularProduct( sbyte uplo, sbyte trans, int n, FloatComplexDataBlock a, int lda, FloatComplexDataBlock x, int incx )
        {
            // Single-precision complex form.
            fixed ( FloatComplex* pa = a.Data, px = x.Data ) ctrmv_( uplo, trans, (sbyte)'N', n, pa + a.Offset, lda, px + x.Offset, incx, One, One, One );
        }

        #endregion

        #region SVD (?gesvd, ?gesdd)

        /// <summary>
        /// ?gesvd takes two character arguments (jobu, jobvt) and so two hidden lengths; ?gesdd
        /// takes only jobz and one.
        /// </summary>
        [DllImport( Lapack )] private static extern unsafe void dgesvd_( in sbyte jobu, in sbyte jobvt, in int m, in int n, double* a, in int lda, double* s, double* u, in int ldu, double* vt, in int ldvt, double* work, in int lwork, out int info, UIntPtr l1, UIntPtr l2 );
        [DllImport( Lapack )] private static extern unsafe void sgesvd_( in sbyte jobu, in sbyte jobvt, in int m, in int n, float* a, in int lda, float* s, float* u, in int ldu, float* vt, in int ldvt, float* work, in int lwork, out int info, UIntPtr l1, UIntPtr l2 );
        [DllImport( Lapack )] private static extern unsafe void zgesvd_( in sbyte jobu, in sbyte jobvt, in int m, in int n, DoubleComplex* a, in int lda, double* s, DoubleComplex* u, in int ldu, DoubleComplex* vt, in int ldvt, DoubleComplex* work, in int lwork, double* rwork, out int info, UIntPtr l1, UIntPtr l2 );
        [DllImport( Lapack )] private static extern unsafe void cgesvd_( in sbyte jobu, in sbyte jobvt, in int m, in int n, FloatComplex* a, in int lda, float* s, FloatComplex* u, in int ldu, FloatComplex* vt, in int ldvt, FloatComplex* work, in int lwork, float* rwork, out int info, UIntPtr l1, UIntPtr l2 );
        [DllImport( Lapack )] private static extern unsafe void dgesdd_( in sbyte jobz, in int m, in int n, double* a, in int lda, double* s, double* u, in int ldu, double* vt, in int ldvt, double* work, in int lwork, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void sgesdd_( in sbyte jobz, in int m, in int n, float* a, in int lda, float* s, float* u, in int ldu, float* vt, in int ldvt, float* work, in int lwork, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void zgesdd_( in sbyte jobz, in int m, in int n, DoubleComplex* a, in int lda, double* s, DoubleComplex* u, in int ldu, DoubleComplex* vt, in int ldvt, DoubleComplex* work, in int lwork, double* rwork, int* iwork, out int info, UIntPtr l1 );
        [DllImport( Lapack )] private static extern unsafe void cgesdd_( in sbyte jobz, in int m, in int n, FloatComplex* a, in int lda, float* s, FloatComplex* u, in int ldu, FloatComplex* vt, in int ldvt, FloatComplex* work, in int lwork, float* rwork, int* iwork, out int info, UIntPtr l1 );

        // The callers hand a 0 x 0 matrix (leading dimension 0) for vectors they do not want;
        // LAPACK still asks for a leading dimension of at least 1, hence the Math.Max below.

        /// <summary>
        /// SVD A = U S V' (V^H for complex) by ?gesvd; a is destroyed, s gets min(m,n) values in
        /// decreasing order, vt gets V' (not V). Returns info (> 0: no convergence).
        /// </summary>
        public static unsafe int SVDFromGeneral( sbyte jobu, sbyte jobvt, int m, int n, DoubleDataBlock a, int lda, DoubleDataBlock s, DoubleDataBlock u, int ldu, DoubleDataBlock vt, int ldvt )
        {
            // Job codes: 'A' gives all m columns of U (ldu >= m), 'S' the first min(m,n), 'O'
            // overwrites a, 'N' none, in which case a 0 x 0 block is enough. Example: m = 6, n = 4
            // with jobu = jobvt = 'S' needs u 6 x 4, vt 4 x 4 and s 4 entries.
            int info;
            double q;
            // Example: ldu = 0 becomes 1, while ldu = 6 stays 6.
            ldu = Math.Max( 1, ldu );
            ldvt = Math.Max( 1, ldvt );
            fixed ( double* pa = a.Data, ps = s.Data, pu = u.Data, pv = vt.Data )
            {
                // Size query first, then the decomposition with a buffer of the reported size.
                dgesvd_( jobu, jobvt, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, &q, -1, out info, One, One );
                fixed ( double* w = new double[Lwork( q )] )
                    dgesvd_( jobu, jobvt, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, w, Lwork( q ), out info, One, One );
            }
            // info > 0 is the number of superdiagonals of the intermediate bidiagonal form that
            // did not converge.
            return info;
        }
        public static unsafe int SVDFromGeneral( sbyte jobu, sbyte jobvt, int m, int n, FloatDataBlock a, int lda, FloatDataBlock s, FloatDataBlock u, int ldu, FloatDataBlock vt, int ldvt )
        {
            int info;
            float q;
            // Single-precision form with the same job codes and sizes.
            ldu = Math.Max( 1, ldu );
            ldvt = Math.Max( 1, ldvt );
            fixed ( float* pa = a.Data, ps = s.Data, pu = u.Data, pv = vt.Data )
            {
                sgesvd_( jobu, jobvt, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, &q, -1, out info, One, One );
                fixed ( float* w = new float[Lwork( q )] )
                    sgesvd_( jobu, jobvt, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, w, Lwork( q ), out info, One, One );
            }
            return info;
        }
        public static unsafe int SVDFromGeneral( sbyte jobu, sbyte jobvt, int m, int n, DoubleComplexDataBlock a, int lda, DoubleDataBlock s, DoubleComplexDataBlock u, int ldu, DoubleComplexDataBlock vt, int ldvt )
        {
            int info;
            DoubleComplex q;
            ldu = Math.Max( 1, ldu );
            ldvt = Math.Max( 1, ldvt );
            // Complex ?gesvd needs 5 min(m,n) reals; the +1 keeps the array non-empty when m or n
            // is 0, since fixed on an empty array yields a null pointer. For m = 4, n = 3 that is
            // 16.
            fixed ( DoubleComplex* pa = a.Data, pu = u.Data, pv = vt.Data ) fixed ( double* ps = s.Data, rw = new double[5 * Math.Min( m, n ) + 1] )
            {
                zgesvd_( jobu, jobvt, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, &q, -1, rw, out info, One, One );
                fixed ( DoubleComplex* w = new DoubleComplex[Lwork( q.Real )] )
                    zgesvd_( jobu, jobvt, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, w, Lwork( q.Real ), rw, out info, One, One );
            }
            return info;
        }
        public static unsafe int SVDFromGeneral( sbyte jobu, sbyte jobvt, int m, int n, FloatComplexDataBlock a, int lda, FloatDataBlock s, FloatComplexDataBlock u, int ldu, FloatComplexDataBlock vt, int ldvt )
        {
            int info;
            FloatComplex q;
            ldu = Math.Max( 1, ldu );
            ldvt = Math.Max( 1, ldvt );
            // Single-precision complex form; s is real even though a, u and vt are complex.
            fixed ( FloatComplex* pa = a.Data, pu = u.Data, pv = vt.Data ) fixed ( float* ps = s.Data, rw = new float[5 * Math.Min( m, n ) + 1] )
            {
                cgesvd_( jobu, jobvt, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, &q, -1, rw, out info, One, One );
                fixed ( FloatComplex* w = new FloatComplex[Lwork( q.Real )] )
                    cgesvd_( jobu, jobvt, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, w, Lwork( q.Real ), rw, out info, One, One );
            }
            return info;
        }

        /// <summary>As SVDFromGeneral, by divide and conquer (?gesdd) with one job for U and V'.</summary>
        public static unsafe int SVDFromGeneralDC( sbyte jobz, int m, int n, DoubleDataBlock a, int lda, DoubleDataBlock s, DoubleDataBlock u, int ldu, DoubleDataBlock vt, int ldvt )
        {
            int info;
            double q;
            ldu = Math.Max( 1, ldu );
            ldvt = Math.Max( 1, ldvt );
            // iwork needs 8 min(m,n) integers, plus 1 for the same non-empty reason; for m = 6, n
            // = 4 that is 33.
            fixed ( double* pa = a.Data, ps = s.Data, pu = u.Data, pv = vt.Data ) fixed ( int* iw = new int[8 * Math.Min( m, n ) + 1] )
            {
                // jobz applies to U and V' together ('A', 'S', 'O' or 'N'); the query fills q and
                // the next call runs the decomposition.
                dgesdd_( jobz, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, &q, -1, iw, out info, One );
                fixed ( double* w = new double[Lwork( q )] )
                    dgesdd_( jobz, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, w, Lwork( q ), iw, out info, One );
            }
            return info;
        }
        public static unsafe int SVDFromGeneralDC( sbyte jobz, int m, int n, FloatDataBlock a, int lda, FloatDataBlock s, FloatDataBlock u, int ldu, FloatDataBlock vt, int ldvt )
        {
            int info;
            float q;
            ldu = Math.Max( 1, ldu );
            ldvt = Math.Max( 1, ldvt );
            // Single-precision form of the divide-and-conquer SVD.
            fixed ( float* pa = a.Data, ps = s.Data, pu = u.Data, pv = vt.Data ) fixed ( int* iw = new int[8 * Math.Min( m, n ) + 1] )
            {
                sgesdd_( jobz, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, &q, -1, iw, out info, One );
                fixed ( float* w = new float[Lwork( q )] )
                    sgesdd_( jobz, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, w, Lwork( q ), iw, out info, One );
            }
            return info;
        }

        /// <summary>Real workspace of ?gesdd for complex data (covers every job and LAPACK version).</summary>
        private static int GesddRwork( int m, int n )
        {
            // Example with m = 5, n = 3: mn = 3, mx = 5; the three candidates are 21, 60 and 51,
            // so the result is 60 + 1 = 61.
            int mn = Math.Min( m, n ), mx = Math.Max( m, n );
            return Math.Max( 7 * mn, Math.Max( 5 * mn * mn + 5 * mn, 2 * mx * mn + 2 * mn * mn + mn ) ) + 1;
        }
        public static unsafe int SVDFromGeneralDC( sbyte jobz, int m, int n, DoubleComplexDataBlock a, int lda, DoubleDataBlock s, DoubleComplexDataBlock u, int ldu, DoubleComplexDataBlock vt, int ldvt )
        {
            int info;
            DoubleComplex q;
            ldu = Math.Max( 1, ldu );
            ldvt = Math.Max( 1, ldvt );
            // rwork is sized by GesddRwork and iwork by 8 min(m,n) + 1; both are shared by the
            // query and the real call.
            fixed ( DoubleComplex* pa = a.Data, pu = u.Data, pv = vt.Data ) fixed ( double* ps = s.Data, rw = new double[GesddRwork( m, n )] ) fixed ( int* iw = new int[8 * Math.Min( m, n ) + 1] )
            {
                zgesdd_( jobz, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, &q, -1, rw, iw, out info, One );
                fixed ( DoubleComplex* w = new DoubleComplex[Lwork( q.Real )] )
                    zgesdd_( jobz, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, w, Lwork( q.Real ), rw, iw, out info, One );
            }
            return info;
        }
        public static unsafe int SVDFromGeneralDC( sbyte jobz, int m, int n, FloatComplexDataBlock a, int lda, FloatDataBlock s, FloatComplexDataBlock u, int ldu, FloatComplexDataBlock vt, int ldvt )
        {
            int info;
            FloatComplex q;
            ldu = Math.Max( 1, ldu );
            ldvt = Math.Max( 1, ldvt );
            // Single-precision complex form with the same workspace rules.
            fixed ( FloatComplex* pa = a.Data, pu = u.Data, pv = vt.Data ) fixed ( float* ps = s.Data, rw = new float[GesddRwork( m, n )] ) fixed ( int* iw = new int[8 * Math.Min( m, n ) + 1] )
            {
                cgesdd_( jobz, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, &q, -1, rw, iw, out info, One );
                fixed ( FloatComplex* w = new FloatComplex[Lwork( q.Real )] )
                    cgesdd_( jobz, m, n, pa + a.Offset, lda, ps + s.Offset, pu + u.Offset, ldu, pv + vt.Offset, ldvt, w, Lwork( q.Real ), rw, iw, out info, One );
            }
            return info;
        }

        #endregion

        #region Hermitian storage helpers (plain C#)

        // Packed Hermitian: upper triangle column by column, (j,j) at j(j+3)/2. Hermitian band:
        // kd+1 slots per column, (j,j) at j(kd+1)+kd. Element i of a data vector is at
        // Offset + i*stride; results go to a fresh contiguous vector.

        /// <summary>Transpose of a Hermitian matrix = its conjugate: y[i] = conj(x[i]) for n stored entries.</summary>
        public static void Transpose( int n, DoubleComplexDataBlock x, int incx, DoubleComplexDataBlock y )
        {
            // For Hermitian A the transpose equals the conjugate, so conjugating every stored
            // entry gives the transpose in the same storage layout. x is read with stride incx and
            // y is written contiguously, so y needs n entries. Example: 1+2i becomes 1-2i.
            for ( int i = 0; i < n; i++ )
            {
                DoubleComplex c = x.Data[x.Offset + i * incx];
                y.Data[y.Offset + i] = new DoubleComplex( c.Real, -c.Imag );
            }
        }
        public static void Transpose( int n, FloatComplexDataBlock x, int incx, FloatComplexDataBlock y )
        {
            // Single-precision form.
            for ( int i = 0; i < n; i++ )
            {
                FloatComplex c = x.Data[x.Offset + i * incx];
                y.Data[y.Offset + i] = new FloatComplex( c.Real, -c.Imag );
            }
        }
        /// <summary>Band form: order n, half bandwidth kd, n*(kd+1) stored entries.</summary>
        public static void Transpose( int n, DoubleComplexDataBlock x, int incx, int kd, DoubleComplexDataBlock y )
        {
            // Delegates with n(kd+1) entries, the full band array; for n = 4, kd = 2 that is 12.
            Transpose( n * ( kd + 1 ), x, incx, y );
        }
        public static void Transpose( int n, FloatComplexDataBlock x, int incx, int kd, FloatComplexDataBlock y )
        {
            // Single-precision band form.
            Transpose( n * ( kd + 1 ), x, incx, y );
        }

        public static void PackedMakeDiagonalReal( int n, DoubleComplexDataBlock x, int incx )
        {
            // j(j+3)/2 is the packed position of (j,j): j = 0, 1, 2 give 0, 2, 5, then multiplied
            // by incx. j(j+3) is always even, so the division is exact. Only imaginary parts of
            // diagonal entries change.
            for ( int j = 0; j < n; j++ )
                x.Data[x.Offset + j * ( j + 3 ) / 2 * incx].Imag = 0;
        }
        public static void PackedMakeDiagonalReal( int n, FloatComplexDataBlock x, int incx )
        {
            // Single-precision form of the same diagonal clean-up.
            for ( int j = 0; j < n; j++ )
                x.Data[x.Offset + j * ( j + 3 ) / 2 * incx].Imag = 0;
        }
        public static bool PackedIsDiagonalReal( int n, DoubleComplexDataBlock x, int incx )
        {
            // Stops at the first diagonal entry with a nonzero imaginary part; n = 0 returns true.
            // The comparison is exact, so a tiny rounding residue counts as not real.
            for ( int j = 0; j < n; j++ )
                if ( x.Data[x.Offset + j * ( j + 3 ) / 2 * incx].Imag != 0 ) return false;
            return true;
        }
        public static bool PackedIsDiagonalReal( int n, FloatComplexDataBlock x, int incx )
        {
            // Single-precision form of the same exact test.
            for ( int j = 0; j < n; j++ )
                if ( x.Data[x.Offset + j * ( j + 3 ) / 2 * incx].Imag != 0 ) return false;
            return true;
        }

        public static void BandedMakeDiagonalReal( int n, DoubleComplexDataBlock x, int incx, int kd )
        {
            // Diagonal of column j in upper band storage is at j(kd+1)+kd; for kd = 1, j = 0 and 1
            // give 1 and 3, then multiplied by incx.
            for ( int j = 0; j < n; j++ )
                x.Data[x.Offset + ( j * ( kd + 1 ) + kd ) * incx].Imag = 0;
        }
        public static void BandedMakeDiagonalReal( int n, FloatComplexDataBlock x, int incx, int kd )
        {
            // Single-precision band form.
            for ( int j = 0; j < n; j++ )
                x.Data[x.Offset + ( j * ( kd + 1 ) + kd ) * incx].Imag = 0;
        }
        public static bool BandedIsDiagonalReal( int n, DoubleComplexDataBlock x, int incx, int kd )
        {
            // Same early exit and exact zero test as the packed check, using band positions; n = 0
            // returns true.
            for ( int j = 0; j < n; j++ )
                if ( x.Data[x.Offset + ( j * ( kd + 1 ) + kd ) * incx].Imag != 0 ) return false;
            return true;
        }
        public static bool BandedIsDiagonalReal( int n, FloatComplexDataBlock x, int incx, int kd )
        {
            // Single-precision band form.
            for ( int j = 0; j < n; j++ )
                if ( x.Data[x.Offset + ( j * ( kd + 1 ) + kd ) * incx].Imag != 0 ) return false;
            return true;
        }

        #endregion
    }
}
/// <summary>
/// DataInit is the member reached from the static initialization of MatrixDotNetBlas.
/// </summary>
internal class Module
{
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void delete(void* p0);

  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* @new(uint p0);

  // The work is done by LAPACK: calling a harmless routine once loads and binds liblapack.so.3.
  [DllImport("liblapack.so.3")] private static extern void ilaver_(out int major, out int minor, out int patch);
  /// <summary>
  /// The version numbers are discarded. Resolving ilaver_ loads the library, so a missing library
  /// or symbol shows up here as DllNotFoundException or EntryPointNotFoundException.
  /// </summary>
  public static void DataInit() { int major, minor, patch; ilaver_(out major, out minor, out patch); }

  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int h(void* p0, uint p1, void* p2);
}
