using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Dense representation of the LU factorization of a symmetric positive definite matrix.
    /// </summary>
    [Serializable()]
    public class FloatSymPDFact : ICloneable, ISerializable
    {
        // For ISerializable
        private const string InfoName = "Info";
        /// <summary>
        /// Cholesky factorization of a dense symmetric positive-definite matrix kept in packed
        /// upper storage.
        /// </summary>
        private const string OneNormName = "OneNorm";
        private const string UName = "U";

        private FloatSymmetricMatrix u_;
        private float oneNorm_;
        private int info_;

        #region Constructions

        // Hide the default constructor
        internal FloatSymPDFact()
        {
        }

        /// <summary>
        /// Constructs an LU factorization for the supplied square, symmetric matrix.
        /// </summary>
        public FloatSymPDFact( FloatSymmetricMatrix A )
        {
            // Also computes the one-norm used by ConditionNumber.
            Factor( A );
        }

        /// <summary>
        /// Deserializes a FloatSymPDFact from a stream.
        /// </summary>
        /// <param name="si"></param>
        /// <param name="ctx"></param>
        public FloatSymPDFact
            ( SerializationInfo si, StreamingContext ctx )
        {
            u_ = (FloatSymmetricMatrix) si.GetValue( UName, typeof( FloatSymmetricMatrix ) );
            info_ = (int) si.GetValue( InfoName, typeof( int ) );
            oneNorm_ = (float) si.GetValue( OneNormName, typeof( float ) );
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
                return u_.Rows;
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
                return u_.Cols;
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
        /// Factors a symmetric matrix.
        /// </summary>
        /// <param name="A"></param>
        /// <remarks>
        /// Matrix <paramref name="A"/> is unchanged on exit.
        /// This routine modifies the current instance.
        /// </remarks>
        public void Factor( FloatSymmetricMatrix A )
        {
            Factor( A, true );
        }
        /// <summary>
        /// Solves a linear system of equations with the given right hand sides using the LU factorization of the
        /// leading matrix.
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
            if (IsGood == false)
                throw (new SingularMatrixException
                  ( "Attempted linear solve with an invalid factorization." ) );
                    // The number of rows in B must equal the order of the factored matrix.
                    if (u_.Rows != B.Rows)
                        throw new MismatchedSizeException
                          ("Linear solve", u_.Rows, B.Rows);
    
                    // Copy in the rhs.
                    FloatMatrix result = (FloatMatrix)B.Clone();
    
                    // Solve factored problem.
                    int info =
                      MatrixDotNetBlas.SolveSymPDFromFact
                         (u_.Rows, B.Cols, u_.DataVector.DataBlock, result.DataBlock, result.Rows);
                    
                    if (info < 0)
                    {
                        string msg = String.Format
                          ("Ivalid parameter in call to MatrixDotNetBlas.SolveSymPDTriDiagFromFact: {0}", -info);
                        throw new NMathException(msg);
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
        /// Returns the inverse of the symmetric matrix via its current LU factorization.
        /// It returns a symmetric matrix.
        /// </summary>
        /// <returns>The inverse of the matrix.</returns>
        public FloatSymmetricMatrix Inverse()
        {
            if (IsGood == false)
                throw new SingularMatrixException("Attempted to invert an invalid factorization.");
            
            // Solve factored problem.
            FloatSymmetricMatrix result = (FloatSymmetricMatrix)u_.Clone();
            int info =
              MatrixDotNetBlas.InverseFromSymPDFact(result.Order, result.DataVector.DataBlock);
            
            // A positive info means a zero diagonal entry was found in the factor.
            if (info > 0)
                throw new SingularMatrixException("Attempted to invert a singular matrix.");
            
            if (info < 0)
            {
                string msg = String.Format
                  ("Ivalid parameter in call to MatrixDotNetBlas.InverseFromSymPDFact: {0}", -info);
                throw new NMathException(msg);
            }
            return result;
        }

        /// <summary>
        /// Returns the determinant of the matrix whose factorization this represents.
        /// </summary>
        /// <returns>Determinant of the matrix.</returns>
        public float Determinant()
        {
            // Matrix isn't valid - return zero
            if (IsGood == false)
                return 0.0f;
    
            // The diagonal entries of U are squared because det(A) = det(U)^2. For diagonal 2 and
            // 3 that gives 36.
            float det = 1.0f;
            for (int i = 0; i < u_.Order; i++)
                det *= (u_[i,i] * u_[i,i]);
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
        /// The estimate of the norm of the inverse of <c>A = UDU&apos;</c> is computed using an
        /// efficient unbounded condition estimator based on the LAPACK subroutine slacon.
        /// See A. K. Cline, C. B. Moler, G. W. Stewart, and J. H. Wilkinson,
        /// <c>An estimate for the condition number of a real matrix</c>, SIAM Journal on 
        /// Numerical Analysis, 16 (1979), pp. 368-375.
        /// </para>
        /// </remarks>
        public float ConditionNumber()
        {
            // Matrix isn't valid - return zero
            if (IsGood == false)
                return 0.0f;

            // The one-norm was saved at factor time; it is -1 if estimation was skipped.
            float conditionNumber = 
               MatrixDotNetBlas.CondNumberFromSymPDFact
                  ( u_.Order, u_.DataVector.DataBlock, oneNorm_ );
            if ( conditionNumber < 0 )
            {
                string msg = String.Format
                  ( "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromSymPDFact: {0}", -conditionNumber );
                throw new NMathException( msg );
            }

            return conditionNumber;
        }

        #endregion
        
        #endregion

        #region ISerializable Members

        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            si.AddValue( UName, u_ );
            si.AddValue( InfoName, info_ );
            si.AddValue( OneNormName, oneNorm_ );
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            FloatSymPDFact fact = new FloatSymPDFact();
            // Deep copy, so the two factorizations do not share packed storage.
            fact.u_ = (FloatSymmetricMatrix)u_.Clone();
            fact.oneNorm_ = oneNorm_;
            fact.info_ = info_;
            return fact;
        }

        #endregion

        #region NMath Core internal method

        /// <summary>
        /// Unlike the band and tridiagonal versions there is no square check, since a symmetric
        /// matrix is always square. A is cloned before the in-place factorization so the caller's
        /// matrix stays unchanged.
        /// </summary>
        internal void Factor ( FloatSymmetricMatrix A, bool estimateCond )
        {
            if (estimateCond)
                oneNorm_ = MatrixFunctions.OneNorm(A);
            else
                oneNorm_ = -1.0f;

            u_ = (FloatSymmetricMatrix)A.Clone();

            info_ =
               MatrixDotNetBlas.SymPDFact
                  (u_.Order, u_.DataVector.DataBlock);
        }
        #endregion

        #region License Checker
        private static LicenseChecker license = new LicenseChecker();
        #endregion
    }
}
