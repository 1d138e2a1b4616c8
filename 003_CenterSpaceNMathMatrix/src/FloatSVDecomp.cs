using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Single-precision SVD, A = U·S·V'. It stores U, V (not V') and the singular values in
    /// decreasing order. The number of stored vectors depends on the flags passed to Factor.
    /// </summary>
    [Serializable]
    public class FloatSVDecomp : ICloneable, ISerializable
    {
        #region Constructors

        public FloatSVDecomp() { }


        /// <summary>
        /// The flag combination selects the LAPACK job. Used by FloatSVDecompServer.
        /// </summary>
        internal FloatSVDecomp( FloatMatrix A,
          bool computeLeftVectors, bool computeRightVectors, bool computeFull )
        {
            Factor( A, computeLeftVectors, computeRightVectors, computeFull );
        }


        /// <summary>
        /// Computes the reduced factorization with both sets of vectors.
        /// </summary>
        public FloatSVDecomp( FloatMatrix A )
        {
            Factor( A );
        }


        #region Serialization

        private const string LeftVectorsName = "LeftVectors";
        private const string RightVectorsName = "RightVectors";
        private const string SingularValuesName = "SingularValues";
        private const string ColsName = "Cols";
        private const string RowsName = "Rows";
        private const string InfoName = "Info";

        /// <summary>
        /// Rows and Cols are read back directly, because they cannot be recovered from empty vector
        /// matrices.
        /// </summary>
        public FloatSVDecomp( SerializationInfo si, StreamingContext ctx )
        {
            rows_ = si.GetInt32( RowsName );
            cols_ = si.GetInt32( ColsName );
            leftVectors_ = (FloatMatrix)si.GetValue( LeftVectorsName,
              typeof( FloatMatrix ) );
            rightVectors_ = (FloatMatrix)si.GetValue( RightVectorsName,
              typeof( FloatMatrix ) );
            singularValues_ = (FloatVector)si.GetValue( SingularValuesName,
              typeof( FloatVector ) );
            info_ = si.GetInt32( InfoName );
        }
        #endregion

        #endregion

        #region Properties

        public int Rows
        {
            get { return rows_; }
        }


        public int Cols
        {
            get { return cols_; }
        }


        /// <summary>
        /// This is zero when left vectors were not requested, and it shrinks after Truncate.
        /// </summary>
        public int NumberLeftVectors
        {
            get { return leftVectors_.Cols; }
        }


        public int NumberRightVectors
        {
            get { return rightVectors_.Cols; }
        }


        /// <summary>
        /// Returns matrix of left singular vectors.
        /// </summary>
        public FloatMatrix LeftVectors
        {
            get { return leftVectors_; }
        }


        /// <summary>
        /// Returns matrix of right singular vectors.
        /// </summary>
        public FloatMatrix RightVectors
        {
            get { return rightVectors_; }
        }


        /// <summary>
        /// Returns vector of singular values.
        /// </summary>
        public FloatVector SingularValues
        {
            get { return singularValues_; }
        }


        /// <summary>
        /// Returns rank of the original matrix.
        /// </summary>
        public int Rank
        {
            // A singular value of exactly zero ends the count. Tiny positive values still count
            // unless Truncate has already set them to zero.
            get
            {
                // Because singular values are in decreasing order we search
                // for the first zero value and return its index.
                int i = 0;
                while( i < singularValues_.Length && singularValues_[ i ] > 0 )
                    ++i;
                return i;
            }
        }


        /// <summary>
        /// Returns true if the LAPACK routine failed to converge
        /// </summary>
        public bool Fail
        {
            // Any nonzero info counts as a failure. Negative values never reach here, because
            // Factor throws on them.
            get
            {
                return ( info_ == 0 ) ? false : true;
            }
        }

        /// <summary>
        /// This method provides access to the matrix of left svd
        /// vectors.
        /// </summary>
        /// <param name= "i" > Index of the column in the matrix of left vectors.</param>
        /// <returns> i-th left vector</returns>
        /// <value> The (i+1)-th left vector.</value>
        public FloatVector LeftVector( int i )
        {
            return leftVectors_.Col( i );
        }


        /// <summary>
        /// This method provides access to the matrix of right svd
        /// vectors.
        /// </summary>
        /// <param name= "i" > Index of the column in the matrix of right vectors.</param>
        /// <returns> i-th right vector</returns>
        /// <value> The (i+1)-th right vector.</value>
        public FloatVector RightVector( int i )
        {
            return rightVectors_.Col( i );
        }


        /// <summary>
        /// This method provides access to the vector of svd values.
        /// </summary>
        /// <param name= "i" > Index of the singular value to return.</param>
        /// <returns> i-th singular value</returns>
        /// <value> The (i+1)-th singular value.</value>
        public float SingularValue( int i )
        {
            return singularValues_[ i ];
        }

        /// <summary>
        /// This method truncates the singular values that are less than the
        /// singular value given by tolerance.  It also truncates those
        /// singular values from the singular vectors.
        /// </summary>
        /// <param name= "tolerance" >
        /// the smallest singular value that will not be truncated.</param>
        public void Truncate( float tolerance )
        {
            // Assumes the reduced form, so the vector matrices are also cut down to the kept
            // columns.
            Truncate( tolerance, false );
        }
        #endregion

        #region Private methods, properties, and fields

        public void Factor( FloatMatrix A )
        {
            Factor( A, true, true, false );
        }


        public object Clone()
        {
            FloatSVDecomp clone = new FloatSVDecomp();

            clone.rows_ = rows_;
            clone.cols_ = cols_;
            clone.leftVectors_ = (FloatMatrix)leftVectors_.Clone();
            clone.rightVectors_ = (FloatMatrix)rightVectors_.Clone();
            clone.singularValues_ = (FloatVector)singularValues_.Clone();
            clone.info_ = info_;

            return clone;
        }


        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            si.AddValue( RowsName, rows_ );
            si.AddValue( ColsName, cols_ );
            si.AddValue( LeftVectorsName, leftVectors_, typeof( FloatMatrix ) );
            si.AddValue( RightVectorsName, rightVectors_, typeof( FloatMatrix ) );
            si.AddValue( SingularValuesName, singularValues_, typeof( FloatVector ) );
            si.AddValue( InfoName, info_ );
        }


        /// <summary>
        /// B is a clone because LAPACK overwrites its input array. Leading dimensions are the row
        /// counts, which matches column-major storage.
        /// </summary>
        internal void Factor( FloatMatrix A,
          bool computeLeftVectors, bool computeRightVectors, bool computeFull )
        {
            rows_ = A.Rows;
            cols_ = A.Cols;

            // Dimensions of matrix of singular values
            int r = ( A.Rows < A.Cols ) ? A.Rows : A.Cols;

            FloatMatrix leftVectors, rightVectors;
            FloatMatrix B = (FloatMatrix)( A.Clone() );
            singularValues_ = new FloatVector( r );

            if( computeLeftVectors && computeRightVectors == true && !computeFull )
            {
                char jobz = 'S';
                leftVectors = new FloatMatrix( A.Rows, r );
                rightVectors = new FloatMatrix( r, A.Cols );

                info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneralDC( (sbyte)( jobz ),
                  B.Rows, B.Cols, B.DataBlock, B.Rows,
                  singularValues_.DataBlock,
                  leftVectors.DataBlock, leftVectors.Rows,
                  rightVectors.DataBlock, rightVectors.Rows );
            }
            else if( computeLeftVectors && !computeRightVectors && !computeFull )
            {
                // When only U is wanted and rows < cols, the divide-and-conquer routine computes
                // V' as well, and it is then discarded. Otherwise the plain routine is told to
                // skip V'.
                if( rows_ < cols_ )
                {
                    char jobz = 'S';
                    leftVectors = new FloatMatrix( A.Rows, r );


                    // V' is allocated r x cols because the 'S' job writes its first r rows.
                    rightVectors = new FloatMatrix( r, A.Cols );

                    info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneralDC( (sbyte)( jobz ),
                      B.Rows, B.Cols, B.DataBlock, B.Rows,
                      singularValues_.DataBlock,
                      leftVectors.DataBlock, leftVectors.Rows,
                      rightVectors.DataBlock, rightVectors.Rows );

                    // Emptying the unused V' keeps NumberRightVectors at zero, as in the other
                    // left-only branch.
                    rightVectors.ResizeAndClear( 0, 0 );
                }
                else
                {
                    char jobu = 'S';
                    char jobvt = 'N';
                    leftVectors = new FloatMatrix( A.Rows, r );
                    rightVectors = new FloatMatrix( 0, 0 );

                    info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneral( (sbyte)( jobu ), (sbyte)( jobvt ),
                      B.Rows, B.Cols, B.DataBlock, B.Rows,
                      singularValues_.DataBlock,
                      leftVectors.DataBlock, leftVectors.Rows,
                      rightVectors.DataBlock, rightVectors.Rows );
                }
            }
            else if( !computeLeftVectors && computeRightVectors == true && !computeFull )
            {
                char jobu = 'N';
                char jobvt = 'S';
                leftVectors = new FloatMatrix( 0, 0 );


                // With 'S', only r rows of V' are produced.
                rightVectors = new FloatMatrix( r, A.Cols );

                info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneral( (sbyte)( jobu ), (sbyte)( jobvt ),
                  B.Rows, B.Cols, B.DataBlock, B.Rows,
                  singularValues_.DataBlock,
                  leftVectors.DataBlock, leftVectors.Rows,
                  rightVectors.DataBlock, rightVectors.Rows );
            }
            else if( computeLeftVectors && computeRightVectors == true && computeFull == true )
            {
                // The full job gives a square U (rows x rows) and a square V' (cols x cols).
                char jobz = 'A';
                leftVectors = new FloatMatrix( A.Rows, A.Rows );
                rightVectors = new FloatMatrix( A.Cols, A.Cols );

                info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneralDC( (sbyte)( jobz ),
                  B.Rows, B.Cols, B.DataBlock, B.Rows,
                  singularValues_.DataBlock,
                  leftVectors.DataBlock, leftVectors.Rows,
                  rightVectors.DataBlock, rightVectors.Rows );
            }
            else if( computeLeftVectors && !computeRightVectors && computeFull == true )
            {
                if( rows_ < cols_ )
                {
                    char jobz = 'A';
                    leftVectors = new FloatMatrix( A.Rows, A.Rows );
                    rightVectors = new FloatMatrix( A.Cols, A.Cols );

                    info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneralDC( (sbyte)( jobz ),
                      B.Rows, B.Cols, B.DataBlock, B.Rows,
                      singularValues_.DataBlock,
                      leftVectors.DataBlock, leftVectors.Rows,
                      rightVectors.DataBlock, rightVectors.Rows );

                    // As in the reduced case, the unused V' is discarded so that only U remains.
                    rightVectors.ResizeAndClear( 0, 0 );
                }
                else
                {
                    char jobu = 'A';
                    char jobvt = 'N';
                    leftVectors = new FloatMatrix( A.Rows, A.Rows );
                    rightVectors = new FloatMatrix( 0, 0 );

                    info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneral( (sbyte)( jobu ), (sbyte)( jobvt ),
                      B.Rows, B.Cols, B.DataBlock, B.Rows,
                      singularValues_.DataBlock,
                      leftVectors.DataBlock, leftVectors.Rows,
                      rightVectors.DataBlock, rightVectors.Rows );
                }
            }
            else if( !computeLeftVectors && computeRightVectors == true && computeFull == true )
            {
                char jobu = 'N';
                char jobvt = 'A';
                leftVectors = new FloatMatrix( 0, 0 );
                rightVectors = new FloatMatrix( A.Cols, A.Cols );

                info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneral( (sbyte)( jobu ), (sbyte)( jobvt ),
                  B.Rows, B.Cols, B.DataBlock, B.Rows,
                  singularValues_.DataBlock,
                  leftVectors.DataBlock, leftVectors.Rows,
                  rightVectors.DataBlock, rightVectors.Rows );
            }
            else if( !computeLeftVectors && !computeRightVectors )
            {
                // Only singular values are computed. The empty matrices are passed as
                // placeholders.
                char jobz = 'N';
                leftVectors = new FloatMatrix( 0, 0 );
                rightVectors = new FloatMatrix( 0, 0 );

                info_ = MatrixKernel.MatrixDotNetBlas.SVDFromGeneralDC( (sbyte)( jobz ),
                  B.Rows, B.Cols, B.DataBlock, B.Rows,
                  singularValues_.DataBlock,
                  leftVectors.DataBlock, leftVectors.Rows,
                  rightVectors.DataBlock, rightVectors.Rows );
            }
            else
                throw new NMathException( "Unrecoverable error in FloatSVDecomp Factor method." );

            // Negative info means an illegal value that should have been caught
            if( info_ < 0 )
            {
                // A negative info gives the 1-based position of the bad argument.
                string msg = string.Format( "Argument {0} in dgesdd/dgesvd had an illegal value.", -info_ );
                throw new NMathException( msg );
            }
            // Better to return V (stored as V') instead of V'
            leftVectors_ = leftVectors;
            // The transpose turns the stored V' into V, so its columns are the right singular
            // vectors.
            rightVectors_ = rightVectors.Transpose();
        }


        internal void Truncate( float tolerance, bool computeFull )
        {
            // A tolerance of zero or less leaves the decomposition untouched. This is why the
            // server's default of -1 means no truncation.
            if( tolerance <= 0 )
                return;

            int firstZero = -1;
            for( int i = 0; i < singularValues_.Length; i++ )
            {
                // Values are in decreasing order, so the first value below tolerance marks where
                // all the rest are discarded as well.
                if( singularValues_[ i ] < tolerance )
                {
                    firstZero = i;
                    break;
                }
            }
            if( firstZero >= 0 )
            {
                // Zeroing the tail makes Rank, which counts positive values, equal firstZero.
                singularValues_.Set( new Range( firstZero, Position.End ), 0 );
                // In full mode the vector matrices keep their square size, and only the singular
                // values are zeroed.
                if( !computeFull )
                {
                    // Only the first firstZero columns of U and V are kept, matching the nonzero
                    // singular values.
                    leftVectors_.Resize( leftVectors_.Rows, firstZero );
                    rightVectors_.Resize( rightVectors_.Rows, firstZero );
                }
            }
        }


        private int rows_;
        private int cols_;

        // Stores the first n columns of U, where n = min(rows,cols)
        FloatMatrix leftVectors_;

        // Stores the first n rows of V'(stored as V), where n = min(rows,cols)
        FloatMatrix rightVectors_;
        FloatVector singularValues_;

        // Record outcome of factorization (see SVDecomp for details).
        private int info_;

        private static LicenseChecker license = new LicenseChecker();

        #endregion

    }
}
