using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Dense representation of the LU factorization of a positive definite tridiagonal matrix.
    /// </summary>
    [Serializable()]
    public class FloatSymPDTriDiagFact : ICloneable, ISerializable
    {
        // For ISerializable
        private const string InfoName = "Info";
        /// <summary>
        /// Factorization of a symmetric positive-definite tridiagonal matrix as diagonal d and
        /// subdiagonal e vectors, both overwritten by the native routine.
        /// </summary>
        private const string OneNormName = "OneNorm";
        private const string DiagonalName = "Diagonal";
        private const string LowerDiagonalName = "LowerDiagonal";

        private FloatVector d_;
        private FloatVector e_;

        private float oneNorm_;
        private int info_;

        #region Constructions

        // Hide the default constructor
        internal FloatSymPDTriDiagFact()
        {
        }

        /// <summary>
        /// Constructs an LU factorization for the supplied square tridiagonal, positive definite matrix.
        /// </summary>
        public FloatSymPDTriDiagFact( FloatTriDiagMatrix A )
        {
            // Also computes the one-norm used by ConditionNumber.
            Factor( A );
        }

        /// <summary>
        /// Deserializes a FloatSymPDTriDiagFact from a stream.
        /// </summary>
        /// <param name="si"></param>
        /// <param name="ctx"></param>
        public FloatSymPDTriDiagFact
            ( SerializationInfo si, StreamingContext ctx )
        {
            // The order comes from the length of d. The length of e should be one less.
            d_ = (FloatVector)si.GetValue( DiagonalName, typeof( FloatVector ) );
            e_ = (FloatVector)si.GetValue( LowerDiagonalName, typeof( FloatVector ) );
            info_ = (int)si.GetValue( InfoName, typeof( int ) );
            oneNorm_ = (float)si.GetValue( OneNormName, typeof( float ) );
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the number of rows in the factored matrix. This is the same
        /// as the order of the factored matrix.
        /// </summary>
        public int Rows
        {
            get
            {
                // The order equals the number of diagonal entries.
                return d_.Length;
            }
        }

        /// <summary>
        /// Gets the number of columns in the factored matrix. This is the same
        /// as the order of the factored matrix.
        /// </summary>
        public int Cols
        {
            get
            {
                return d_.Length;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if this factorization is a valid, nonsingular factorization
        /// of a positive definite matrix.
        /// </summary>
        public bool IsPositiveDefinite
        {
            get
            {
                // if info is positive, we have a singular matrix
                return info_ > 0 ? false : true;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if this factorization is a valid, nonsingular factorization
        /// of a positive definite matrix.
        /// </summary>
        public bool IsGood
        {
            get
            {
                return IsPositiveDefinite;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Factors a tridiagonal, positive definite matrix.
        /// </summary>
        /// <param name="A"></param>
        /// <remarks>
        /// Matrix <paramref name="A"/> is unchanged on exit.
        /// This routine modifies the current instance.
        /// </remarks>
        public void Factor( FloatTriDiagMatrix A )
        {
            Factor( A, true );
        }

        /// <summary>
        /// Solves a linear system of equations with the given right hand side using the LU factorization of the
        /// leading tridiagonal matrix.
        /// </summary>
        /// <param name="B">The right hand sides of the system.</param>
        /// <returns>Solution of the system with right hand sides <paramref name="B"/>.</returns>
        /// <exception cref="CenterSpace.NMath.Core.SingularMatrixException">
        /// Thrown when attempting to do a linear solve with an invalid factorization.
        /// </exception>
        /// <exception cref="CenterSpace.NMath.Core.MismatchedSizeException">
        /// Thrown when <paramref name="B"/> has incompatible dimensions.
        /// </exception>
        public FloatMatrix Solve( FloatMatrix B )
        {
            if ( IsGood == false )
                throw ( new SingularMatrixException
                  ( "Attempted linear solve with an invalid factorization." ) );
            // The number of rows in B must equal the order.
            if ( d_.Length != B.Rows )
                throw new MismatchedSizeException
                  ( "Linear solve", d_.Length, B.Rows );

            // Copy in the rhs.
            FloatMatrix result = (FloatMatrix)B.Clone();

            // Solve factored problem.
            int info =
               MatrixDotNetBlas.SolveSymPDTriDiagFromFact
                  ( d_.Length, B.Cols, d_.DataBlock, e_.DataBlock, result.DataBlock, result.Rows );

            if ( info < 0 )
            {
                string msg = String.Format
                  ( "Ivalid parameter in call to MatrixDotNetBlas.SolveSymPDTriDiagFromFact: {0}", -info );
                throw new NMathException( msg );
            }

            return result;
        }

        /// <summary>
        /// Solves a linear system of equations with the given right hand side using the 
        /// computed LU factorization.
        /// </summary>
        /// <param name="b">The right hand side of the system.</param>
        /// <returns>Solution of the system with right hand side <paramref name="b"/>.</returns>
        /// <exception cref="CenterSpace.NMath.Core.SingularMatrixException">
        /// Thrown when attempting to do a linear solve with an invalid factorization.
        /// </exception>
        /// <exception cref="CenterSpace.NMath.Core.MismatchedSizeException">
        /// Thrown when <paramref name="b"/> has incompatible dimensions.
        /// </exception>
        public FloatVector Solve( FloatVector b )
        {
            FloatMatrix tmpB = new FloatMatrix( b );
            FloatMatrix result = Solve( tmpB );
            return result.Col( 0 );

        }

        #region Matrix unique operations

        /// <summary>
        /// Returns the inverse of the tridiagonal matrix via its current LU factorization.
        /// It returns a full matrix.
        /// </summary>
        /// <returns>The inverse of the matrix.</returns>
        public FloatMatrix Inverse()
        {
            if ( IsGood == false )
                throw new SingularMatrixException( "Attempted to invert an invalid factorization." );

            // Solving against the identity gives a full dense inverse.
            FloatMatrix B = new FloatMatrix( Rows, Cols );
            B.Diagonal().Set( Slice.All, 1.0f );

            return Solve( B );
        }

        /// <summary>
        /// Returns the determinant of the matrix whose factorization this represents.
        /// </summary>
        /// <returns>Determinant of the matrix.</returns>
        public float Determinant()
        {
            // Matrix isn't valid - return zero
            if ( IsGood == false )
                return 0.0f;

            // After factoring, d holds the pivots D of A = L D L', so det(A) is their product. For
            // pivots 2 and 3 it is 6.
            return NMathFunctions.Product( d_ );
        }

        /// <summary>
        /// Returns an NMath estimate of the condition number of the matrix whose
        /// factorization this represents.  The result is >= 1. The larger the
        /// condition number, the closer the matrix is to being singular. A very ill-conditioned
        /// matrix has a condition number close to or exceeding 1/epsilon. An ideal condition
        /// number is 1.
        /// </summary>
        /// <returns>An estimate of the condition number of the matrix.</returns>
        /// <exception cref="NMathException">
        /// Thrown when an interal error condition occurs in the routine ConditionNumber.
        /// </exception>
        /// <remarks>
        /// If this condition number is too large use the Solve method with your
        /// own error bound tolerance.
        /// <para>
        /// The estimate of the norm of the inverse of <c>A = LU</c> is computed using an
        /// efficient unbounded condition estimator based on the LAPACK subroutine slacon.
        /// See A. K. Cline, C. B. Moler, G. W. Stewart, and J. H. Wilkinson,
        /// <c>An estimate for the condition number of a real matrix</c>, SIAM Journal on 
        /// Numerical Analysis, 16 (1979), pp. 368-375.
        /// </para>
        /// </remarks>
        public float ConditionNumber()
        {
            // Matrix isn't valid - return zero
            if ( IsGood == false )
                return 0.0f;

            // Uses the one-norm saved at factor time, which is -1 if it was skipped.
            float conditionNumber =
               MatrixDotNetBlas.CondNumberFromSymPDTriDiagFact( d_.Length, d_.DataBlock, e_.DataBlock, oneNorm_ );
            if ( conditionNumber < 0 )
            {
                string msg = String.Format
                  ( "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromSymPDTriDiagFact: {0}", -conditionNumber );
                throw new NMathException( msg );
            }

            return conditionNumber;
        }
        #endregion
        #endregion

        #region ISerializable Members

        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            si.AddValue( DiagonalName, d_ );
            si.AddValue( LowerDiagonalName, e_ );
            si.AddValue( InfoName, info_ );
            si.AddValue( OneNormName, oneNorm_ );
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            FloatSymPDTriDiagFact fact = new FloatSymPDTriDiagFact();
            // Both vectors are copied so the clone shares no storage.
            fact.d_ = (FloatVector)d_.Clone();
            fact.e_ = (FloatVector)e_.Clone();
            fact.oneNorm_ = oneNorm_;
            fact.info_ = info_;
            return fact;
        }

        #endregion

        #region NMath Core internal method

        internal void Factor( FloatTriDiagMatrix A, bool estimateCond )
        {
            if ( A.Rows != A.Cols )
                throw new MatrixNotSquareException
                  ( "Factor tridiagonal matrix.", A.Rows, A.Cols );

            // The one-norm has to be taken from A before anything is factored.
            if ( estimateCond )
                oneNorm_ = MatrixFunctions.OneNorm( A );
            else
                oneNorm_ = -1.0f;

            // Clones are needed because the native routine overwrites d and e in place, and the
            // diagonals may be views into A.
            d_ = (FloatVector)A.Diagonal().Clone();
            // Only the subdiagonal is read, so a superdiagonal that does not match it is ignored.
            e_ = (FloatVector)A.Diagonal( -1 ).Clone();

            info_ =
               MatrixDotNetBlas.SymPDTriDiagFact( A.Rows, d_.DataBlock, e_.DataBlock );
        }
        #endregion

        #region License Checker
        private static LicenseChecker license = new LicenseChecker();
        #endregion
    }
}
