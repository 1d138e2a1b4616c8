using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Cholesky factorization of a symmetric positive-definite band matrix, kept in the band
    /// storage the native routine works on.
    /// </summary>
    [Serializable()]
    public class FloatSymPDBandFact : ICloneable, ISerializable
    {
        // For ISerializable
        private const string InfoName = "Info";
        private const string OneNormName = "OneNorm";
        private const string LUFactName = "LUFact";
        private const string HalfBandwidthName = "HalfBandwidth";

        /// <summary>
        /// The band has HalfBandwidth+1 rows and one column per matrix column; the diagonal is the
        /// last row.
        /// </summary>
        private FloatMatrix luFact_;
        private int halfBandwidth_;
        private float oneNorm_;
        private int info_;

        #region Constructions

        // Hide the default constructor
        internal FloatSymPDBandFact()
        {
        }

        /// <summary>
        /// Constructs an LU factorization for the supplied square band symmetric matrix A.
        /// </summary>
        public FloatSymPDBandFact( FloatSymBandMatrix A )
        {
            // Also computes the one-norm so that ConditionNumber can be used.
            Factor( A );
        }

        /// <summary>
        /// Deserializes a FloatSymPDBandFact from a stream.
        /// </summary>
        /// <param name="si"></param>
        /// <param name="ctx"></param>
        public FloatSymPDBandFact
            ( SerializationInfo si, StreamingContext ctx )
        {
            luFact_ = (FloatMatrix)si.GetValue( LUFactName, typeof( FloatMatrix ) );
            halfBandwidth_ = (int)si.GetValue( HalfBandwidthName, typeof( int ) );
            info_ = (int)si.GetValue( InfoName, typeof( int ) );
            oneNorm_ = (float)si.GetValue( OneNormName, typeof( float ) );
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the number of rows in the factored symmetric band matrix.
        /// </summary>
        public int Rows
        {
            get
            {
                // The band storage keeps one column per matrix column, so its column count is the
                // order.
                return luFact_.Cols;
            }
        }

        /// <summary>
        /// Gets the number of columns in the factored symmetric band matrix.
        /// </summary>
        public int Cols
        {
            get
            {
                return luFact_.Cols;
            }
        }

        /// <summary>
        /// Gets the half-bandwith of the factored symmetric band matrix. 
        /// </summary>
        public int HalfBandwidth
        {
            get
            {
                return halfBandwidth_;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if this factorization is a valid, nonsingular factorization
        /// of a positive definite matrix.
        /// </summary>
        public bool IsPositiveDefinite
        {
            // A positive info means the factorization stopped at a leading minor that is not
            // positive definite. A negative info also counts as true here.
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
        /// Factors a band symmetric matrix.
        /// </summary>
        /// <param name="A"></param>
        /// <remarks>
        /// Matrix <paramref name="A"/> is unchanged on exit.
        /// This routine modifies the current instance.
        /// </remarks>
        public void Factor(FloatSymBandMatrix A)
        {
            Factor(A, true);
        }

        /// <summary>
        /// Solves a linear system of equations with the given right hand sides using the LU factorization of the
        /// leading symmetric matrix.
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
            // Checks validity before sizes, so a bad factorization fails with
            // SingularMatrixException even when B also mismatches.
            if ( IsGood == false )
                throw ( new SingularMatrixException
                  ( "Attempted linear solve with invalid factorization" ) );
            if ( luFact_.Cols != B.Rows )
                throw new MismatchedSizeException( "Linear solve", luFact_.Cols, B.Rows );

            // Copy in the rhs.
            FloatMatrix result = (FloatMatrix)B.Clone();

            // Solve factored problem.
            int info =
             MatrixDotNetBlas.SolveFromSymPDBandFact( Rows, halfBandwidth_, B.Cols,
                        luFact_.DataBlock, luFact_.Rows,
                        result.DataBlock, result.Rows );

            // A negative info gives the position of the bad argument, so the message reports it as
            // positive.
            if ( info < 0 )
            {
                string msg = String.Format
                  ( "Ivalid parameter in call to MatrixDotNetBlas.SolveFromSymPDBandFact: {0}", -info );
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
            // Wraps b as a one-column matrix and returns that single column of the solution.
            FloatMatrix tmpB = new FloatMatrix( b );
            FloatMatrix result = Solve( tmpB );
            return result.Col( 0 );
        }
        
        /// <summary>
        /// Returns the inverse of the symmetric matrix via its current LU factorization.
        /// It returns a full matrix.
        /// </summary>
        /// <returns>The inverse of the matrix.</returns>
        public FloatMatrix Inverse()
        {
            if ( IsGood == false )
                throw new SingularMatrixException( "Attempted to invert with an invalid factorization." );

            // Solving against the identity gives the inverse column by column, as a full dense
            // matrix.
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

            // The row at index halfBandwidth holds the Cholesky diagonal. det(A) = det(U)^2, the
            // product of the squared diagonal entries. For diagonal 2 and 3 that gives 4*9 = 36.
            FloatVector d = luFact_.Row( halfBandwidth_ );
            float det = 1.0f;
            for ( int i = 0; i < d.Length; i++ )
                det *= ( d[i] * d[i] );
            return det;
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

            // Uses the one-norm saved at factor time. After Factor(A, false) it was stored as -1.
            float conditionNumber =
               MatrixDotNetBlas.CondNumberFromSymPDBandFact( 
                 Cols, halfBandwidth_, luFact_.DataBlock, luFact_.Rows, oneNorm_ );
            // A negative result reports a bad argument position, so it is negated for the message.
            if ( conditionNumber < 0 )
            {
                string msg = String.Format
                  ( "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromBandFact: {0}", -conditionNumber );
                throw new NMathException( msg );
            }

            return conditionNumber;
        }
        #endregion
        #region ISerializable Members

        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            si.AddValue( LUFactName, luFact_ );
            si.AddValue( HalfBandwidthName, halfBandwidth_ );
            si.AddValue( InfoName, info_ );
            si.AddValue( OneNormName, oneNorm_ );
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies the factor matrix, so the clone and the original do not share storage.
        /// </summary>
        public object Clone()
        {
            FloatSymPDBandFact fact = new FloatSymPDBandFact();
            fact.luFact_ = (FloatMatrix)luFact_.Clone();
            fact.halfBandwidth_ = halfBandwidth_;
            fact.oneNorm_ = oneNorm_;
            fact.info_ = info_;
            return fact;
        }

        #endregion

        #region NMath Core internal method

        /// <summary>
        /// estimateCond false skips the one-norm and stores -1 instead.
        /// </summary>
        internal void Factor ( FloatSymBandMatrix A, bool estimateCond )
        {
            if (A.Rows != A.Cols)
                throw new MatrixNotSquareException
                    ( "Factor banded symmetric positive definite matrix.",
                        A.Rows, A.Cols );

            if ( estimateCond )
                oneNorm_ = MatrixFunctions.OneNorm( A );
            else
                oneNorm_ = -1.0f;

            halfBandwidth_ = A.HalfBandwidth;
            
            // convert the matrix to banded form 
            luFact_ = new FloatMatrix( A.HalfBandwidth + 1, A.Cols );
            Range range = new Range ( 0,0 );
            int j,i = 0;
            // Walks from the outermost superdiagonal (j = HalfBandwidth) to the main diagonal (j =
            // 0), so the main diagonal ends in the last row.
            for (j = A.HalfBandwidth; j >= 0; j--)
            {
                FloatVector diag = A.Diagonal( j );
                // Selects the last diag.Length columns of the band row, leaving the leading j
                // entries unused.
                range.Set( A.Cols - diag.Length, Position.End ,1 );
                luFact_.Row( i )[range] = diag;
                i++;
            }

            // The native routine overwrites luFact_ in place. A is not touched.
            info_ =
               MatrixDotNetBlas.SymPDBandFact
                  ( A.Rows, halfBandwidth_, luFact_.DataBlock, luFact_.Rows );
        }
        #endregion

        #region License Checker
        private static LicenseChecker license = new LicenseChecker();
        #endregion
    }
}
