using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
/// <summary>
/// Encapuslation of banded LU factorization of a complex
/// matrix.</summary>
/// 
/// <remarks>
/// The matrix is assumed to be banded, as defined by the
/// <see cref="FloatComplexBandMatrix"/> class.
/// </remarks>
////*****************************************************************************
    [Serializable]
    public class FloatComplexBandFact : ICloneable, ISerializable
    {

        #region Private constants

        //==========================================================================
        const string PivotsName = "Pivots";
        const string InfoName = "Info";
        const string OneNormName = "OneNorm";
        const string InfNormName = "InfNorm";
        const string LUFactName = "LUFact";
        const string RowsName = "Rows";
        const string UpperBandwidthName = "UpperBandwidth";
        const string LowerBandwidthName = "LowerBandwidth";

        #endregion Private constants

        #region Private class members

        //==========================================================================
        private FloatComplexMatrix luFact_;
        private int rows_;
        private int upperBandwidth_;
        private int lowerBandwidth_;

        private float oneNorm_;
        private float infNorm_;

        private int info_;
        private int[] ipvt_;

        #endregion Private class members

        #region Construction

        //==========================================================================
        internal FloatComplexBandFact()
        {
        }

        /// <summary>
        /// Constructor that finds the banded factorization
        /// of the input matrix.
        /// </summary>
        public FloatComplexBandFact( FloatComplexBandMatrix A )
        {
            Factor( A );
        }

        //==========================================================================
        /// <summary>
        /// Constructor for deserialization of objects.</summary>
        //==========================================================================
        public FloatComplexBandFact( SerializationInfo si, StreamingContext ctx )
        {
            // Values are read back by name, so the keys must match those written in GetObjectData,
            // but the order of reads does not matter.
            luFact_ =
                   (FloatComplexMatrix)si.GetValue( LUFactName,
                                                 typeof(FloatComplexMatrix) );

            rows_ = (int)si.GetValue( RowsName, typeof(int) );

            ipvt_ =
                   (int[])si.GetValue( PivotsName, typeof(int[]) );

            lowerBandwidth_ =
                   (int)si.GetValue( LowerBandwidthName, typeof(int) );

            upperBandwidth_ =
                   (int)si.GetValue( UpperBandwidthName, typeof(int) );

            info_ = (int)si.GetValue( InfoName, typeof(int) );
            oneNorm_ = (float)si.GetValue( OneNormName, typeof(float) );
            infNorm_ = (float)si.GetValue( InfNormName, typeof(float) );
        }

        //==========================================================================
        /// <summary>
        /// The number of rows of the original matrix.
        /// </summary>
        //==========================================================================
        public int Rows
        {
            get
            {
                return rows_;
            }
        }

        //==========================================================================
        /// <summary>
        /// The number of columns of the original matrix.
        /// </summary>
        //==========================================================================
        public int Cols
        {
            get
            {
                // The stored factors keep the original column count. This equals Rows because
                // Factor accepts only square matrices.
                return luFact_.Cols;
            }

        }

        //==========================================================================
        /// <summary>
        /// The number of nonzero lower off-diagonal bands of the 
        /// original matrix.
        /// </summary>
        //==========================================================================
        public int LowerBandwidth
        {
            get
            {
                return lowerBandwidth_;
            }
        }
        //==========================================================================
        /// <summary>
        /// The number of nonzero upper off-diagonal bands of the 
        /// original matrix.
        /// </summary>
        //==========================================================================
        public int UpperBandwidth
        {
            get
            {
                return upperBandwidth_;
            }
        }
        //==========================================================================
        /// <summary>Indicates whether the original matrix is singular.</summary>
        //==========================================================================
        public bool IsSingular
        {
            get
            {
                // Only positive codes count as singular. A zero or negative code leaves IsSingular
                // false.
                return info_ > 0 ? true : false;
            }
        }

        //==========================================================================
        /// <summary>Indicates that the original matrix is not singular.</summary>
        //==========================================================================
        public bool IsGood
        {
            get
            {
                return !IsSingular;
            }
        }

        #endregion Construction

        #region Public methods

        //==========================================================================

        /// <summary> Used to find the LU factorization of a banded matrix.</summary>
        /// <remarks>
        /// <para>
        ///   If a factorization has already been computed, the current factors
        ///   are overwritten.
        /// </para>
        /// </remarks>
        //==========================================================================
        public void Factor( FloatComplexBandMatrix A )
        {
            // Factor is always called with the condition estimate enabled, so ConditionNumber has
            // both norms available.
            Factor( A, true);
        }

        //===========================================================================
        /// <summary>Computes a solution to a linear system of equations with multiple
        /// right hand sides.</summary>
        /// <param name="B">The right hand side of the linear system.</param>
        /// <returns>
        ///   Solution to corresponding linear system of equations.
        /// </returns>
        /// <remarks>
        ///   Input (<paramref name="B"/>) and output matrices must be the same size.
        /// </remarks>
        //===========================================================================
        public FloatComplexMatrix Solve( FloatComplexMatrix B )
        {
            if ( IsSingular )
                throw new SingularMatrixException( "Attempted linear solve with " +
                                                        "singular matrix." );

            // The system needs as many right-hand-side rows as the matrix has columns. Any number
            // of right-hand-side columns is allowed, including one.
            if ( luFact_.Cols != B.Rows )
                throw new MismatchedSizeException( "Linear solve",
                                                    luFact_.Cols, B.Rows );

            // The solver overwrites its right-hand side with the solution, so it works on a copy.
            // This leaves the caller's B unchanged.
            FloatComplexMatrix C = (FloatComplexMatrix)B.Clone();

            char Trans = 'N';
            int info = MatrixDotNetBlas.SolveFromBandFact( (sbyte)Trans,
                    Rows, lowerBandwidth_, upperBandwidth_, B.Cols,
                    luFact_.DataBlock, luFact_.Rows, ipvt_, C.DataBlock, C.Rows );

            // A negative result gives the position of the bad argument, reported as a positive
            // number. Positive results are not checked here, because the singular case has already
            // been rejected above.
            if ( info < 0 )
            {
                string message = string.Format( "Ivalid parameter in call to " +
                    "MatrixDotNetBlas.SolveFromBandFact: {0}", -info );
                throw new NMathException( message );
            }

            return C;
        }

        //===========================================================================
        /// <summary>Computes a solution to a linear system of equations with a single
        /// right hand side.</summary>
        /// <param name="b">The right hand side of the linear system.</param>
        /// <returns>
        ///   Solution to corresponding linear system of equations.
        /// </returns>
        //===========================================================================
        public FloatComplexVector Solve( FloatComplexVector b )
        {
            // A single right-hand side is solved as a one-column matrix, and column 0 of the
            // result is the solution.
            FloatComplexMatrix B = new FloatComplexMatrix( b );
            FloatComplexMatrix X = Solve( B );
            return X.Col( 0 );
        }

        //===========================================================================
        /// <summary>
        /// Finds the inverse of the original matrix.
        /// </summary>
        /// <returns>The inverse of the original matrix.</returns>
        //===========================================================================
        public FloatComplexMatrix Inverse()
        {
            if ( IsSingular )
                throw new SingularMatrixException( "Attempted to invert a " +
                                                        "singular matrix." );

            // Solving against the identity gives the inverse one column at a time. The result is a
            // dense Rows x Cols matrix, not a banded one.
            FloatComplexMatrix I = new FloatComplexMatrix( Rows, Cols );
            I.Diagonal().Set( Slice.All, 1.0f );

            return Solve( I );
        }

        //===========================================================================
        /// <summary>
        /// Finds the determinant of the original matrix.
        /// </summary>
        /// <returns>The determinant of the original matrix.</returns>
        //===========================================================================
        public FloatComplex Determinant()
        {
            // A singular factorization gives a zero determinant here without reading the factors.
            if ( IsSingular )
                return 0.0f;

            int detPivot = 1;

            int i;
            // Each pivot that differs from its own row index stands for one row swap, and each
            // swap flips the determinant's sign.
            for ( i = 0; i < ipvt_.Length; i++ )
                if ( i != ipvt_[i] )
                    detPivot = -detPivot;

            // After factoring, the diagonal of U lies in row kl+ku of the packed storage. With
            // kl=1 and ku=2 that is row 3. Its product, with the pivot sign applied, gives the
            // determinant.
            int diagIndex = lowerBandwidth_ + upperBandwidth_;
            return (float)detPivot * NMathFunctions.Product( luFact_.Row( diagIndex ) );
        }

        //===========================================================================
        /// <summary>
        /// Estimates the condition number of the original matrix, using
        /// the 1-norm to evaluate the matrix.
        /// </summary>
        /// <returns>The 1-Norm condition number of the original matrix.
        /// </returns>
        //===========================================================================
        public float ConditionNumber()
        {
            return ConditionNumber( NormType.OneNorm );
        }

        //===========================================================================
        /// <summary>
        /// Estimates the condition number of the original matrix, using
        /// the 1-norm or the infinity-norm to evaluate the matrix.
        /// </summary>
        /// <returns>The condition number of the original matrix.
        /// </returns>
        //===========================================================================
        public float ConditionNumber( NormType norm )
        {
            // A singular factorization returns 0 here without calling the estimator.
            if ( IsSingular )
                return 0;
            char normType;
            float matrixNorm;

            switch ( norm )
            {
                case NormType.OneNorm:
                    // These norms come from the matrix as it was at Factor time. If Factor ran
                    // with estimateCond false they are -1, and that value is passed on as it
                    // stands.
                    matrixNorm = oneNorm_;
                    normType = '1';
                    break;
                case NormType.InfinityNorm:
                    matrixNorm = infNorm_;
                    normType = 'I';
                    break;
                default:
                    throw new InvalidArgumentException( "Invalid norm type in " +
                        "FloatComplexBandFact::ConditionNumber." );
            }

            float rcond = MatrixDotNetBlas.CondNumberFromBandFact( (sbyte)normType, Rows,
                    lowerBandwidth_, upperBandwidth_,
                    luFact_.DataBlock, luFact_.Rows, ipvt_, matrixNorm );

            // A negative result is treated as a bad-argument report from the estimator and thrown,
            // not returned.
            if ( rcond < 0.0f )
            {
                string message = string.Format( "Ivalid parameter in call to " +
                  "MatrixDotNetBlas.CondNumberFromBandFact: {0}", -rcond );
                throw new NMathException( message );
            }

            return rcond;
        }

        //==========================================================================
        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed
        /// to serialize the class.
        /// </summary>
        /// <param name="si">The <see cref="SerializationInfo"/> to populate with
        ///   data.</param>
        /// <param name="ctx">The destination for this serialization.</param>
        //==========================================================================
        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            // Every field that the constructor for deserialization reads must be written here
            // under the same key. A missing key makes deserialization throw.
            si.AddValue( LUFactName, luFact_ );
            si.AddValue( RowsName, rows_ );
            si.AddValue( LowerBandwidthName, lowerBandwidth_ );
            si.AddValue( UpperBandwidthName, upperBandwidth_ );
            si.AddValue( PivotsName, ipvt_ );
            si.AddValue( InfoName, info_ );
            si.AddValue( OneNormName, oneNorm_ );
            si.AddValue( InfNormName, infNorm_ );
        }

        //==========================================================================
        /// <summary>
        /// Supports cloning, which creates a new instance of a class
        /// with the same value as an existing instance.
        /// </summary>
        /// <returns>
        ///  A new instance of this matrix factorization.
        ///</returns>
        //==========================================================================
        public Object Clone()
        {
            FloatComplexBandFact clone = new FloatComplexBandFact();
            // The factors are cloned so the new object does not share packed storage with this
            // one.
            clone.luFact_ = (FloatComplexMatrix)luFact_.Clone();
            clone.rows_ = rows_;
            clone.upperBandwidth_ = upperBandwidth_;
            clone.lowerBandwidth_ = lowerBandwidth_;

            // Clone non NMath types on our own
            clone.ipvt_ = new int[ipvt_.Length];
            Array.Copy( ipvt_, clone.ipvt_, ipvt_.Length );

            clone.oneNorm_ = oneNorm_;
            clone.infNorm_ = infNorm_;
            clone.info_ = info_;

            return clone;
        }

        #endregion Public methods

        #region Private methods

        //===========================================================================
        internal void Factor( FloatComplexBandMatrix A,
                              bool estimateCond )
        {
            // Banded LU here applies only to square matrices. A non-square input throws before any
            // field is changed, so an earlier factorization stays intact.
            if ( A.Rows != A.Cols )
                throw new MatrixNotSquareException(
                                 "Factor banded matrix.",
                                 A.Rows, A.Cols );

            // When the condition estimate is skipped, both norms are set to -1. They must come
            // from the unfactored A, because luFact_ is overwritten below.
            if ( estimateCond )
            {
                oneNorm_ = MatrixFunctions.OneNorm( A );
                infNorm_ = MatrixFunctions.InfinityNorm( A );
            }
            else
            {
                oneNorm_ = -1.0f;
                infNorm_ = -1.0f;
            }

            upperBandwidth_ = A.UpperBandwidth;
            lowerBandwidth_ = A.LowerBandwidth;
            rows_ = A.Rows;

            // One pivot index per row, filled by the factor routine. Determinant and
            // ConditionNumber read these, and so do both Solve overloads.
            ipvt_ = new int[A.Rows];

            // The factor storage has 2*kl+ku+1 rows so the routine has room for fill-in from row
            // swaps. The first kl rows start empty and are filled during factoring. For example,
            // kl=1, ku=2 and n=4 give 5 rows of 4 columns.
            luFact_ = new FloatComplexMatrix( 2 * A.LowerBandwidth + A.UpperBandwidth + 1, A.Cols );

            // Re-pack matrix to form expected by BLAS routines.

            Range r = new Range( 0, 0 );

            // First copy upper diagonals

            int i;
            // Upper diagonals start at row kl, not at row 0, leaving the fill-in rows above them
            // empty. The farthest superdiagonal goes highest, so diagonal ku lands in row kl and
            // diagonal 1 lands in row kl+ku-1.
            int row = A.LowerBandwidth;
            for ( i = A.UpperBandwidth; i >= 1; i-- )
            {
                FloatComplexVector diag = A.Diagonal( i );
                // A superdiagonal of length L is right-aligned, in columns Cols-L through the end.
                // This keeps each entry in the column of its original element. For example, with
                // n=4 diagonal 2 has length 2 and fills columns 2..3.
                r.Set( A.Cols - diag.Length, Position.End, 1 );
                luFact_.Row( row )[ r ] = diag;
                row++;
            }

            // Lastly - copy main and lower diagonals

            for ( i = 0; i >= -A.LowerBandwidth; i-- )
            {
                FloatComplexVector diag = A.Diagonal( i );
                // Main and lower diagonals are left-aligned, from column 0. The main diagonal ends
                // in row kl+ku, and subdiagonal j ends in row kl+ku+j.
                r.Set( 0, diag.Length - 1, 1 );
                luFact_.Row( row )[ r ] = diag;
                row++;
            }

            // A positive result means a zero pivot was found, and IsSingular reports it. The
            // factors and pivots are still stored, but Solve and Inverse refuse to use them.
            info_ = MatrixDotNetBlas.BandedFact( A.Rows, A.Cols,
                                                 lowerBandwidth_,
                                                 upperBandwidth_,
                                                 luFact_.DataBlock,
                                                 luFact_.Rows,
                                                 ipvt_ );
        }

        #endregion Private methods

        #region Private class members

        //==========================================================================
        private static LicenseChecker license = new LicenseChecker();
        #endregion Private class members

    }
}
