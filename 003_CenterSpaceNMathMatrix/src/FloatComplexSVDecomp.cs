using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
   /// <summary>
   /// Serializable class that holds the results of singular value
   /// decomposition of an <see cref="FloatComplexMatrix"/>.
   /// </summary>
   ///
   /// <remarks> 
   /// <para>
   /// A matrix, <c>A</c>, can be factored into <c>U S VT</c>, where <c>U</c> and
   /// <c>V</c> are unitary matrices and <c>S</c> is a diagonal matrix of
   /// singular values which are real and non-negative.
   /// </para>
   /// 
   /// <para>
   /// If <c>A</c> is a <c>m</c> by <c>n</c> matrix, matrix <c>U</c> will be a
   /// <c>m</c> by <c>k</c> matrix and matrix <c>VT</c> will be a <c>k</c> by
   /// <c>n</c> matrix, where <c>k</c> = min(<c>m</c>, <c>n</c>).
   /// </para>
   ///
   /// <para>
   /// To compute a singular value decomposition of an matrix, call the
   /// constructor that takes an <see cref="FloatComplexMatrix"/>.  Once you have an 
   /// <see cref="FloatComplexSVDecomp"/>, you can use its methods 
   /// to compute the SVD on a different
   /// <see cref="FloatComplexMatrix"/> by calling <see
   /// cref="Factor(FloatComplexMatrix)"/>.
   /// </para>
   /// 
   /// <para>
   /// The default constructors, <see cref="FloatComplexSVDecomp()"/> and 
   /// <see cref="FloatComplexSVDecomp(FloatComplexMatrix)"/>, compute
   /// all of <c>U</c>, <c>S</c>, and <c>V</c>.  The singular value
   /// decomposition of a matrix can also be computed by constructors
   /// that take additional arguments.  These arguments control the amount
   /// of computation done and the amount of memory required.
   /// For example, if only singular values are required, then with
   /// the proper constructor no memory is allocated for <c>U</c> or
   /// <c>V</c> and program execution is faster.  Or, if only a partial
   /// decomposition is required, only as much memory is allocated as
   /// required to hold the vectors computed, and only that computation
   /// is done that is necessary to solve for those vectors.  For example,
   /// when the matrix for which the singular value decompostion is
   /// to be computed is large and the user wants either only a few
   /// columns of <c>U</c> or none at all, computational speed and
   /// efficient use of memory is important.
   /// The singular value decomposition stores its results in a way
   /// that allows the singular value decompostion to be computed in place
   /// without additional memory allocation.  That is, if the decomposition
   /// is not required, no memory is allocated for <c>U</c> or
   /// <c>V</c> in the decomposition object.
   /// </para>
   ///
   /// <para>
   /// The SVD decomposition object can also truncate the singular
   /// values.  In many cases it is not helpful to have amplification
   /// by very large factors in, say, solving a system of equations.
   /// (In many instances very large numbers that appear in the singular
   /// values are really computational artifacts or numerical noise.)
   /// With the proper constructor, or call to <see
   /// cref="FloatComplexSVDecomp.Truncate(float)"/> it is possible to limit
   /// the variation in the singular values with a truncation tolerance.
   /// If the singular values are trunctated, the memory allocated is
   /// proportional to the smaller number of vectors.
   /// </para>
   ///
   /// <para>
   /// The singular value decomposition provides a computationally
   /// efficient way to compute a least squares solution to a linear system
   /// of equations.  In fact, it can be proved that the solution computed
   /// with a singular value decomposition is the best solution possible
   /// even for a singular matrix.  This eliminates the need for a class
   /// which abstractly represents a ``generalized'' inverse.  Please note,
   /// we try not to use the term pseudo-inverse because it sounds
   /// undignified.  See class <see cref="FloatComplexSVDLeastSq"/>.
   /// </para>
   ///
   /// <para> 
   /// This class uses the implicitly shifted QR method to compute the
   /// singular value decomposition.  Type correct wrappers of the LAPACK
   /// <c>dgesdd/dgesvd</c> are called. Those routines are based on the
   /// subroutine <c>svd</c> from LINPACK.
   /// </para>
   /// 
   /// </remarks>
   ///
   /// <seealso cref="FloatComplexSVDLeastSq"/>
   /// <seealso cref="FloatComplexSVDecompServer"/>
   [Serializable]
   public class FloatComplexSVDecomp : ICloneable, ISerializable
   {
      /// <summary>
      /// Row and column counts of the matrix passed to the last Factor call, kept apart from the
      /// vector matrices because those may be empty or resized by truncation.
      /// </summary>
      private int rows_;
      private int cols_;
      /// <summary>
      /// Holds U with one column per left singular vector, or a 0 by 0 matrix when left vectors
      /// were not requested.
      /// </summary>
      private FloatComplexMatrix leftVectors_;
      /// <summary>
      /// Holds V (not V conjugate transpose) with one column per right singular vector, or a 0 by 0
      /// matrix when right vectors were not requested.
      /// </summary>
      private FloatComplexMatrix rightVectors_;
      /// <summary>
      /// Length min(Rows, Cols); truncation zeroes trailing entries but never shortens the vector.
      /// </summary>
      private FloatVector singularValues_;
      /// <summary>
      /// Status code from the LAPACK wrapper: zero on success, positive when the routine did not
      /// converge; negative values never stay here because Factor throws on them.
      /// </summary>
      private int info_;

      /// <summary>
      /// Constructs an undefined singular value decomposition.
      /// </summary>
      ///
      /// <remarks>
      /// <para>
      /// This method is useful for constructing an array of singular value
      /// decompositions.  Even though the decompositions are undefined,
      /// they are otherwise fully constructed.  The decompositions should
      /// be properly computed before the object is used.  (This is done with
      /// the <see cref="Factor(FloatComplexMatrix)"/> method.)  
      /// </para>
      /// </remarks>
      public FloatComplexSVDecomp()
      {
      }

      /// <summary>
      /// Lets the decomposition server pick which vectors to compute; the three flags select one of
      /// the branches in the internal Factor.
      /// </summary>
      internal FloatComplexSVDecomp( FloatComplexMatrix A, bool computeLeftVectors,
                                     bool computeRightVectors, bool computeFull )
      {
         Factor( A, computeLeftVectors, computeRightVectors, computeFull );
      }

      /// <summary>
      /// Computes the singular value decomposition of the given matrix,
      /// including all left and right singular vectors.
      /// </summary>
      public FloatComplexSVDecomp( FloatComplexMatrix A )
      {
         Factor( A );
      }

      // User ISerializable deserialization constructor
      /// <summary>
      /// ISerializable deserialization constructor.                
      /// </summary>
      public FloatComplexSVDecomp( SerializationInfo si, StreamingContext ctx )
      {
         rows_ =  si.GetInt32( RowsName );
         cols_ =  si.GetInt32( ColsName );

         leftVectors_ = 
            (FloatComplexMatrix)si.GetValue( LeftVectorsName,
                                             typeof(FloatComplexMatrix) );
         rightVectors_ =
            (FloatComplexMatrix)si.GetValue( RightVectorsName,
                                             typeof(FloatComplexMatrix) );
         singularValues_ =
            (FloatVector)si.GetValue( SingularValuesName,
                                      typeof(FloatVector) );

         info_ = si.GetInt32( InfoName );
      }

      /// <summary>Rows of matrix decomposed.</summary>
      public int Rows    { get { return rows_; } }
      /// <summary>Columns of matrix decomposed.</summary>
      public int Cols    { get { return cols_; } }
      /// <summary>
      /// Returns the number of columns of left singular vectors.
      /// </summary>
      /// 
      /// <returns>
      /// The number of columns of left singular vectors.
      /// </returns>
      /// 
      /// <remarks>
      /// This number may be zero if no vectors have been computed.
      /// </remarks>   
      public int NumberLeftVectors    { get { return leftVectors_.Cols; } }
      /// <summary>
      /// Returns the number of columns of right singular vectors.
      /// </summary>
      /// <value>
      /// The number of columns of right singular vectors.
      /// </value>
      /// <remarks>
      /// This number may be zero if no vectors have been computed.
      /// </remarks>   
      public int NumberRightVectors    { get { return rightVectors_.Cols; } }

      /// <summary>
      ///  The left singular vector matrix of this decomposition.
      /// </summary>
      /// 
      /// <remarks>
      /// <para> 
      /// This matrix may be empty if no singular vectors have been 
      /// computed.
      /// </para>
      /// </remarks>
      public FloatComplexMatrix LeftVectors { get { return leftVectors_; } }
      /// <summary>
      ///  The right singular vector matrix of this decomposition.
      /// </summary>
      /// 
      /// <remarks>
      /// <para> 
      /// This matrix may be empty if no singular vectors have been 
      /// computed.
      /// </para>
      /// </remarks>
      public FloatComplexMatrix RightVectors { get { return rightVectors_; } }
      /// <summary>
      ///  The singular values of this decomposition.
      /// </summary>
      public FloatVector SingularValues { get { return singularValues_; } }

      /// <summary>
      ///  The numeric rank of the original matrix.
      /// </summary>
      ///
      /// <remarks>
      /// <para> 
      /// The numeric rank is computed by counting the number of positive
      /// singular values.
      /// </para>
      /// </remarks>
      public int Rank
      {
         // Counting stops at the first value that is not positive, so the count depends on the
         // singular values being sorted in descending order, as LAPACK returns them and as
         // Truncate leaves them with zeros at the end.
         get
         {
            int i = 0;
            while ( i < singularValues_.Length && singularValues_[i] > 0.0F )
            {
               i++;
            }
            return i;
         }
      }

      /// <summary>
      /// Returns <c>true</c> for an unsuccessful decomposition.
      /// </summary>
      public bool Fail
      {
         // Any nonzero status counts as failure; in practice only positive values reach here,
         // because Factor throws on negative ones.
         get { return  info_ == 0 ? false : true; }
      }

      /// <summary>
      /// Returns the left singular vector at the given index.
      /// </summary>
      /// 
      /// <remarks>
      /// <para>
      /// Useful for Krylov space methods.  
      /// </para>
      /// </remarks>
      public FloatComplexVector LeftVector(int i) 
      { 
         // Column i of U; if no left vectors were computed the matrix has zero columns and any
         // index is out of range.
         return leftVectors_.Col(i); 
      }
      /// <summary>
      /// Returns the right singular vector at the given index.
      /// </summary>
      /// 
      /// <remarks>
      /// <para>
      /// Useful for Krylov space methods.  
      /// </para>
      /// </remarks>
      public FloatComplexVector RightVector(int i) 
      { 
         // Column i of V, already conjugate transposed back from the LAPACK output.
         return rightVectors_.Col(i); 
      }
      /// <summary>
      /// Returns the singular value at the given index.
      /// </summary>
      /// 
      /// <remarks>
      /// <para>
      /// Useful for Krylov space methods.  
      /// </para>
      /// </remarks>
      public float SingularValue(int i) 
      { 
         return singularValues_[i]; 
      }



      /// <summary>
      /// Truncates singular values, vectors with singular values 
      /// that are smaller than the tolerance. 
      /// </summary>
      ///
      /// <remarks> 
      /// <para>
      /// This method is useful for truncating a singular value
      /// decomposition or a singular value decomposition that
      /// is about to be truncated. 
      /// </para>
      /// </remarks>
      public void Truncate( float tolerance )
      {
         // Passes computeFull as false, so the vector matrices are resized down to the kept
         // columns as well as the singular values being zeroed.
         Truncate( tolerance, false );
      }

      /// <summary>
      /// Factors a matrix.
      /// </summary>
      /// 
      /// <remarks>
      /// <para>
      /// Will perform the calculations necessary to compute a singular 
      /// value decomposition, altering the state of the recipient as well
      /// as returning the state of the recipient.
      /// </para>
      /// </remarks>      
      public void Factor( FloatComplexMatrix A ) 
      { 
         // Default is a thin decomposition with both vector sets: U is Rows by min and V is Cols
         // by min.
         Factor( A, true, true, false ); 
      }

      /// <summary>
      /// Copies state to the given object.
      /// </summary>
      public object Clone()
      {
         // The default constructor allocates nothing, so every field is assigned below.
         FloatComplexSVDecomp svd = new FloatComplexSVDecomp();

         svd.rows_  = rows_;
         svd.cols_  = cols_;
         // Clone calls below assume Factor or deserialization has run; on an object built by the
         // default constructor these fields are null.
         svd.leftVectors_ = (FloatComplexMatrix)leftVectors_.Clone();
         svd.rightVectors_ = (FloatComplexMatrix)rightVectors_.Clone();
         svd.singularValues_ = (FloatVector)singularValues_.Clone();
         svd.info_ = info_;

         return svd;
      }

      // Used for Serializable

      private const string LeftVectorsName = "LeftVectors";
      private const string RightVectorsName = "RightVectors";
      private const string SingularValuesName = "SingularValues";
      private const string ColsName = "Cols";
      private const string RowsName = "Rows";
      private const string InfoName = "Info";

      // ISerializable serialization method.
      /// <summary>
      /// ISerializable serialization method.
      /// </summary>
      public void GetObjectData( SerializationInfo si, StreamingContext ctx )
      {
         si.AddValue( RowsName, rows_ );
         si.AddValue( ColsName, cols_ );
         si.AddValue( LeftVectorsName, leftVectors_, 
                      typeof(FloatComplexMatrix) );
         si.AddValue( RightVectorsName, rightVectors_, 
                      typeof(FloatComplexMatrix) );
         si.AddValue( SingularValuesName, singularValues_,
           typeof(FloatVector) );
         si.AddValue( InfoName, info_ );
      }    

      // Internal Methods

      // This method is internal to the Matrix assembly so that the
      // decomposition server can call it.
      internal void Factor( FloatComplexMatrix A, bool computeLeftVectors, 
                            bool computeRightVectors, bool computeFull )
      {
         rows_  = A.Rows;
         cols_  = A.Cols;

         FloatComplexMatrix u, v;
         // LAPACK overwrites its input matrix, so the work is done on a copy and the caller's A is
         // left unchanged.
         FloatComplexMatrix B = (FloatComplexMatrix)A.Clone();
         // Example: a 5 by 3 matrix gives min = 3, so there are 3 singular values and thin U is 5
         // by 3.
         int min = A.Rows < A.Cols ? A.Rows : A.Cols;
         singularValues_ = new FloatVector( min );

         // Thin U and V together: the divide and conquer routine with job 'S' fills both in one
         // call.
         if ( computeLeftVectors && computeRightVectors && !computeFull )
         {
            // Job code 'S' asks for the first min columns of U and rows of V conjugate transpose.
            sbyte jobz = (sbyte)'S';
            u = new FloatComplexMatrix( A.Rows, min );
            // The LAPACK deceives you: it says V is returned but
            // really it is V transpose.
            v = new FloatComplexMatrix( min, A.Cols  );
            info_ = 
               MatrixDotNetBlas.SVDFromGeneralDC(
                                        jobz,
                                        B.Rows,
                                        B.Cols,
                                        B.DataBlock, 
                                        B.Rows,
                                        singularValues_.DataBlock,
                                        u.DataBlock,
                                        u.Rows,
                                        v.DataBlock,
                                        v.Rows );
         }
         else if ( computeLeftVectors && !computeRightVectors && !computeFull )
         {
            // With fewer rows than columns, U is produced by the divide and conquer routine, which
            // always computes both sets, and V is thrown away afterward.
            if ( rows_ < cols_ ) 
            {
               sbyte jobz = (sbyte)'S';
               u = new FloatComplexMatrix( A.Rows, min );
               // The LAPACK deceives you: it says V is returned but
               // really it is V transpose.
               v = new FloatComplexMatrix( min, A.Cols  );
               info_ = 
                  MatrixDotNetBlas.SVDFromGeneralDC(
                                           jobz,
                                           B.Rows,
                                           B.Cols,
                                           B.DataBlock, 
                                           B.Rows,
                                           singularValues_.DataBlock,
                                           u.DataBlock,
                                           u.Rows,
                                           v.DataBlock,
                                           v.Rows );
               // The right vectors were computed only as a by-product, so they are cleared to
               // honour the request for left vectors only.
               v.ResizeAndClear( 0, 0 );
            }
            else
            {
               // With Rows at least Cols, the QR routine computes U alone; job 'N' means no V
               // output, so v can be 0 by 0.
               sbyte jobu = (sbyte)'S';
               sbyte jobv = (sbyte)'N';
               u = new FloatComplexMatrix( A.Rows, min );
               // The LAPACK deceives you: it says V is returned but
               // really it is V transpose.
               v = new FloatComplexMatrix( 0, 0 );
               info_ = 
                  MatrixDotNetBlas.SVDFromGeneral( jobu, 
                                                   jobv,
                                                   B.Rows,
                                                   B.Cols,
                                                   B.DataBlock, 
                                                   B.Rows,
                                                   singularValues_.DataBlock,
                                                   u.DataBlock,
                                                   u.Rows,
                                                   v.DataBlock,
                                                   v.Rows );
            }
         }
         else if ( !computeLeftVectors && computeRightVectors && !computeFull )
         {
            sbyte jobu = (sbyte)'N';
            sbyte jobv = (sbyte)'S';
            // 0 by 0 because job 'N' tells LAPACK not to write U, and u.Rows = 0 is passed as its
            // leading dimension.
            u = new FloatComplexMatrix( 0, 0 );
            // The LAPACK deceives you: it says V is returned but
            // really it is V transpose.
            v = new FloatComplexMatrix( min, A.Cols  );
            info_ = 
               MatrixDotNetBlas.SVDFromGeneral( jobu, 
                                                jobv,
                                                B.Rows,
                                                B.Cols,
                                                B.DataBlock, 
                                                B.Rows,
                                                singularValues_.DataBlock,
                                                u.DataBlock,
                                                u.Rows,
                                                v.DataBlock,
                                                v.Rows );

         }
         else if ( computeLeftVectors && computeRightVectors && computeFull )
         {
            sbyte jobu = (sbyte)'A';
            sbyte jobv = (sbyte)'A';
            // Full decomposition: U is square Rows by Rows and V conjugate transpose is Cols by
            // Cols, so both have more columns than there are singular values when the matrix is
            // not square.
            u = new FloatComplexMatrix( A.Rows, A.Rows );
            // The LAPACK deceives you: it says V is returned but
            // really it is V transpose.
            v = new FloatComplexMatrix( A.Cols, A.Cols );
            info_ = 
               MatrixDotNetBlas.SVDFromGeneral( jobu, 
                                                jobv,
                                                B.Rows,
                                                B.Cols,
                                                B.DataBlock, 
                                                B.Rows,
                                                singularValues_.DataBlock,
                                                u.DataBlock,
                                                u.Rows,
                                                v.DataBlock,
                                                v.Rows );
         }
         else if ( computeLeftVectors && !computeRightVectors && computeFull )
         {
            // Same split as in the thin left-only case: divide and conquer for wide matrices,
            // followed by discarding V.
            if ( rows_ < cols_ ) 
            {
               // Job 'A' in the divide and conquer routine returns the full square U and V
               // conjugate transpose together.
               sbyte jobz = (sbyte)'A';
               u = new FloatComplexMatrix( A.Rows, A.Rows );
               // The LAPACK deceives you: it says V is returned but
               // really it is V transpose.
               v = new FloatComplexMatrix( A.Cols, A.Cols  );
               info_ = 
                  MatrixDotNetBlas.SVDFromGeneralDC(
                                           jobz,
                                           B.Rows,
                                           B.Cols,
                                           B.DataBlock, 
                                           B.Rows,
                                           singularValues_.DataBlock,
                                           u.DataBlock,
                                           u.Rows,
                                           v.DataBlock,
                                           v.Rows );
               // V was needed only to satisfy the routine, so it is cleared after the call.
               v.ResizeAndClear( 0, 0 );
           }
            else
            {
               sbyte jobu = (sbyte)'A';
               sbyte jobv = (sbyte)'N';
               u = new FloatComplexMatrix( A.Rows, A.Rows );
               // The LAPACK deceives you: it says V is returned but
               // really it is V transpose.
               v = new FloatComplexMatrix( 0, 0 );
               info_ = 
                  MatrixDotNetBlas.SVDFromGeneral( jobu, 
                                                   jobv,
                                                   B.Rows,
                                                   B.Cols,
                                                   B.DataBlock, 
                                                   B.Rows,
                                                   singularValues_.DataBlock,
                                                   u.DataBlock,
                                                   u.Rows,
                                                   v.DataBlock,
                                                   v.Rows );
            }
         }
         else if ( !computeLeftVectors && computeRightVectors && computeFull )
         {
            sbyte jobu = (sbyte)'N';
            sbyte jobv = (sbyte)'A';
            u = new FloatComplexMatrix( 0, 0 );
            // The LAPACK deceives you: it says V is returned but
            // really it is V transpose.
            v = new FloatComplexMatrix( A.Cols, A.Cols  );
            info_ = 
               MatrixDotNetBlas.SVDFromGeneral( jobu, 
                                                jobv,
                                                B.Rows,
                                                B.Cols,
                                                B.DataBlock, 
                                                B.Rows,
                                                singularValues_.DataBlock,
                                                u.DataBlock,
                                                u.Rows,
                                                v.DataBlock,
                                                v.Rows );

         }
         else if ( !computeLeftVectors && !computeRightVectors )
         {
            // Values only: job 'N' computes neither U nor V, so both are passed as empty matrices.
            sbyte jobz = (sbyte)'N';

            u = new FloatComplexMatrix( 0, 0 );
            // The LAPACK deceives you: it says V is returned but
            // really it is V transpose.
            v = new FloatComplexMatrix( 0, 0 );
            info_ = 
               MatrixDotNetBlas.SVDFromGeneralDC(
                                        jobz,
                                        B.Rows,
                                        B.Cols,
                                        B.DataBlock, 
                                        B.Rows,
                                        singularValues_.DataBlock,
                                        u.DataBlock,
                                        u.Rows,
                                        v.DataBlock,
                                        v.Rows );
         }
         else
         {
            // Not reached: the branches above handle every flag combination, computeFull without
            // left or right vectors included.
            throw new NMathException( "Unrecoverable error in " +
             "FloatComplexSVDecomp Factor method." );
         }

         // A negative status means argument number -info was rejected by LAPACK; a positive one
         // (non-convergence) is kept and reported through Fail.
         if ( info_ < 0 )
         {
            string msg = "Argument " + 
               (-info_) + " in dgesdd/dgesvd had an illegal value.";
            throw new NMathException( msg );
         }

         // Vectors are stored only after the status check, so a throw leaves any previous vector
         // matrices in place, although rows, cols and the singular values have already been
         // overwritten.
         leftVectors_ = u;
         // The LAPACK deceives you: it says it returns V, BUT 
         // it returns V conjugate transpose.
         rightVectors_ = v.ConjTranspose();
      }

      // This method is internal to the Matrix assembly so that the
      // decomposition server can call it.
      internal void Truncate( float tolerance, bool computeFull )
      {
         // A tolerance of zero or less means no truncation, which lets callers pass zero to mean
         // "keep everything".
         if ( tolerance <= 0.0F )
         {
            return;
         }
         // Find the index of the first singular value less than
         // the tolerance.
         int indexToTruncate = -1;
         // Because the values are in descending order, everything after the first value below the
         // tolerance is also below it. Example: values {5, 2, 0.1, 0.01} with tolerance 0.5 give
         // indexToTruncate = 2.
         for ( int i = 0; i < singularValues_.Length; i++ )
         {
            if ( singularValues_[i] < tolerance )
            {
               indexToTruncate = i;
               break;
            }
         }

         // When no value is below the tolerance, nothing changes, including the vector matrices.
         if ( indexToTruncate >= 0 ) 
         {
            // Set the truncated singular values to zero
            singularValues_.Set( new Range( indexToTruncate, Position.End ), 0.0F );
            // Zero out columns in left and right vectors.
            if ( !computeFull )
            {
               // Keeps the first indexToTruncate columns; with the example above, U and V each
               // keep 2 columns. Resize on an empty matrix is applied all the same.
               leftVectors_.Resize( leftVectors_.Rows, 
                                    indexToTruncate );
               rightVectors_.Resize( rightVectors_.Rows, 
                                     indexToTruncate );
            }
         }

         return; 
      }

      private static LicenseChecker license = new LicenseChecker();
   }
}
