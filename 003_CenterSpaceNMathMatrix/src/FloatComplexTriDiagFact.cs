using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
   /// <summary>
   /// A class that holds an tridiagonal complex matrices in their factored forms
   /// of <b>LU</b> with partial pivoting.
   /// </summary>
   ///
   /// <remarks> 
   /// <para>
   /// The factorization of a tridiagonal matrix <b>A</b> = <b>LU</b>, where
   /// <b>L</b> and <b>U</b> are the lower and upper triangular parts of a
   /// tridiagonal matrix.
   /// </para>
   ///
   /// <para> 
   /// This class is also useful for computing solutions of a linear system
   /// with multiple right hand sides when many of the elements of the
   /// tridiagonal matrix are zero or
   /// when a tridiagonal matrix is the result of a special structure.
   /// The LU factorization of the matrix needs to be done only once 
   /// for multiple solutions with the same matrix but with, for example,
   /// different right hand sides.
   /// </para>
   /// 
   /// <para> 
   /// This class uses the LAPACK <c>dgttrf</c> to compute the 
   /// factorization.  The method uses
   /// Gaussian elimination with partial pivoting.  The method should be fast
   /// for computing the solution to a problem where <b>A</b>
   /// is large and tridiagonal.
   /// </para>
   /// </remarks> 
   ///
   /// <threadsafety static="true" instance="false" subclassing="true">
   /// Instances of this type are not safe for multithreaded operations.
   /// </threadsafety>
   /// 
   /// <seealso cref="FloatComplexTriDiagMatrix"/>
   [Serializable]
   public class FloatComplexTriDiagFact : ICloneable, ISerializable
   {
      #region Fields

      /// <summary>
      /// After Factor, d_ holds the diagonal of U from the LU factorization, and its length n is
      /// the matrix order.
      /// </summary>
      private FloatComplexVector d_;
      /// <summary>
      /// Multipliers of L, length n-1, written over the subdiagonal by the factorization.
      /// </summary>
      private FloatComplexVector dl_;
      private FloatComplexVector du_;
      /// <summary>
      /// Second superdiagonal of U that pivoting fills in, length n-2; the factorization overwrites
      /// the contents taken from A.
      /// </summary>
      private FloatComplexVector du2_;
      /// <summary>
      /// Norms of the original A, saved before factoring because the condition estimate needs them
      /// and the factors no longer hold A. They are -1 when Factor was called with estimateCond
      /// false.
      /// </summary>
      private float oneNorm_;
      private float infNorm_;
      /// <summary>
      /// Zero on success; a positive k means U(k,k) is exactly zero, and IsSingular depends on
      /// that.
      /// </summary>
      private int info_;
      /// <summary>
      /// Pivot indices returned by the factorization, one per row.
      /// </summary>
      private int[] ipvt_;

      #endregion

      #region Construction
      /// <summary>
      /// Internal and empty; used only by Clone, which assigns every field.
      /// </summary>
      internal FloatComplexTriDiagFact()  {}

      /// <summary>
      /// Computes the LU decomposition with pivoting of the given matrix.
      /// </summary>
      /// 
      /// <remarks> 
      /// <para>
      /// The computed factorization 
      /// is a combination of the original matrix and the computed
      /// matrices, so no additional memory is allocated.
      /// </para>
      /// </remarks>
      public FloatComplexTriDiagFact( FloatComplexTriDiagMatrix A )
      {
         Factor( A );
      }

      // User ISerializable deserialization constructor
      /// <summary>
      /// ISerializable deserialization constructor. 
      /// </summary>
      public FloatComplexTriDiagFact( SerializationInfo si, 
                                  StreamingContext ctx )
      {
         d_ = 
            (FloatComplexVector)si.GetValue( DiagonalName, 
                                         typeof(FloatComplexVector) );
         dl_ = 
            (FloatComplexVector)si.GetValue( LowerDiagonalName, 
                                         typeof(FloatComplexVector) );
         du_ = 
            (FloatComplexVector)si.GetValue( FirstUpperDiagonalName, 
                                         typeof(FloatComplexVector) );
         du2_ = 
            (FloatComplexVector)si.GetValue( SecondUpperDiagonalName, 
                                         typeof(FloatComplexVector) );

         ipvt_ = (int[])si.GetValue( PivotsName, typeof(int[]) );

         info_ = (int)si.GetValue( InfoName, typeof(int) );

         oneNorm_ = (float)si.GetValue( OneNormName, typeof(float) );

         infNorm_ = (float)si.GetValue( InfNormName, typeof(float) );
      }

      #endregion

      #region Properties

      /// <summary>Rows in the matrix who's decomposition is represented.</summary>
      public int Rows { get { return d_.Length; } }
      /// <summary>Columns in the matrix who's decomposition is represented.</summary>
      public int Cols { get { return d_.Length; } }

      /// <summary>
      /// Returns <c>true</c> if the decomposed matrix is exactly singular, that is
      /// if an exact zero is encountered in the computation.
      /// </summary>
      ///
      /// <remarks> 
      /// <para>  
      /// An exactly singular matrix is an indication of an ill-posed problem.
      /// For best performance matrix factoization stops as soon as a
      /// zero is encountered and the matrix is declared singular.
      /// </para>
      ///
      /// <para> 
      /// If <c>IsSingular</c> is <c>false</c>, the matrix may
      /// still be singular if the elements of 
      /// the decomposed matrix are very small or widely varying.
      /// </para>
      ///
      /// <para> 
      /// You can always compute the reciprocal condition number (see <see 
      /// cref="ConditionNumber()"/>, <see
      /// cref="ConditionNumber(NormType)"/>) of the matrix.  A large condition
      /// number is a good indication of a singular matrix.
      /// </para>
      /// </remarks>
      public bool IsSingular { get { return info_ > 0; } }

      /// <summary>
      /// Returns <c>true</c> if the decomposed matrix is not exactly
      /// singular.
      /// </summary>
      ///
      /// <remarks> 
      /// <para> 
      /// If <c>IsSingular</c> is <c>false</c>, the matrix may
      /// still be singular if the elements of 
      /// the decomposed matrix are very small or widely varying.
      /// </para>
      ///
      /// <para> 
      /// You can always compute the reciprocal condition number (see <see 
      /// cref="ConditionNumber()"/>, <see
      /// cref="ConditionNumber(NormType)"/>) of the matrix.  A large condition
      /// number is a good indication of a singular matrix.
      /// </para>
      /// </remarks>
      public bool IsGood { get { return !IsSingular; } }
      #endregion

      #region Public Methods

      /// <summary>
      /// Recomputes the decomposition for a new matrix.
      /// </summary>
      ///
      /// <remarks> 
      /// <para>
      /// This method recomputes the LU decomposition 
      /// taking advantage of the memory that has already been allocated. 
      /// </para>
      /// 
      /// <para> 
      /// This is useful for high performance applications that
      /// need to recompute a decomposition in real-time.  For example, in a 
      /// Kalman filter this method needs to be called often requiring high
      /// performance and avoidance of the garbage collector.
      /// </para>
      /// </remarks>
      public void Factor( FloatComplexTriDiagMatrix A )
      {
         Factor( A, true );
      }

      /// <summary>
      /// Finds the solution of a linear system of equations <b>AX=B</b> with a
      /// tridiagonal matrix.
      /// </summary>
      /// 
      /// <param name="B">Right hand sides.</param>
      ///
      /// <returns>Solution matrix <b>X</b>.</returns>
      ///
      /// <remarks> 
      /// <para>
      /// The matrix from the factored form <c>LU</c> is supplied
      /// and used to solve for the matrix <b>X</b>.
      /// This factorization is useful if matrix decomposition needs to be
      /// done only once for many right hand sides.
      /// </para>
      /// </remarks>
      /// 
      /// <exception cref="SingularMatrixException">
      /// Exceptionally Singular Matrix: The decomposed matrix was
      /// singular.
      /// </exception>
      public FloatComplexMatrix Solve( FloatComplexMatrix B )
      {
         // An exactly zero pivot would divide by zero in the solve, so it is rejected before
         // LAPACK is called.
         if ( IsSingular )
         {
            throw 
               new SingularMatrixException("Attempted linear solve with " +
                                       "singular matrix.");
         }

         if ( d_.Length != B.Rows )
         {
            throw new MismatchedSizeException( "Linear solve", d_.Length,
                                               B.Rows );
         }

         // The solve overwrites its right hand sides, so it works on a copy to leave B unchanged.
         FloatComplexMatrix X = (FloatComplexMatrix)B.Clone();
         int info = 
            MatrixDotNetBlas.SolveTriDiagFromLUFact( d_.Length,
                                           B.Cols,
                                           dl_.DataBlock,
                                           d_.DataBlock, 
                                           du_.DataBlock,
                                           du2_.DataBlock,
                                           ipvt_,
                                           X.DataBlock,
                                           X.Rows );
         // Only negative status is checked: the factor is already known to be nonsingular, so a
         // positive status cannot arise here.
         if ( info < 0 )
         {
            string msg = 
               "Ivalid parameter in call to " +
               "MatrixDotNetBlas.SolveTriDiagFromLUFact: " + (-info);
            throw new NMathException( msg );
         }

         // No need to check for exact singularity here.

         return X;
      }

      /// <summary>
      /// Finds the solution of a linear system of equations <b>Ax=b</b> with a
      /// tridiagonal matrix.
      /// </summary>
      /// 
      /// <param name="b">Right hand side vector.</param>
      ///
      /// <returns>Solution vector <b>x</b>.</returns>
      ///
      /// <remarks> 
      /// <para>The matrix from the factored form <c>LU</c> is supplied
      /// and used to solve for the vector <b>x</b>.
      /// This is useful if matrix decomposition needs to be done only once 
      /// for many right hand sides.
      /// </para>
      /// </remarks>
      /// 
      /// <exception cref="SingularMatrixException">
      /// Exceptionally Singular Matrix: The decomposed matrix was
      /// singular.
      /// </exception>
      public FloatComplexVector Solve( FloatComplexVector b )
      {
         // Wraps b as a one-column matrix so the matrix solve does the work, then takes that
         // column back out.
         FloatComplexMatrix B = new FloatComplexMatrix( b );
         FloatComplexMatrix X = Solve( B );

         return X.Col(0);
      }
 
      /// <summary>
      /// Finds the inverse of the tridiagonal decomposed
      /// matrix <b>A</b> using the complex LU decomposition with pivoting.
      /// </summary>
      ///
      /// <returns>Inverse of matrix <b>A</b>.</returns>
      /// 
      /// <exception cref="SingularMatrixException">
      /// Exceptionally Singular Matrix: The decomposed matrix was
      /// singular.
      /// </exception>
      ///
      /// <remarks>
      /// <para>
      /// The 'effect' of inverting is accomplished by solving the three
      /// systems <c>A*y1 = e1</c>, <c>A*y2 = e2</c>, and <c>A*y3 = e3</c>,
      /// where <c>e1 = [1, 0, 0]</c>, <c>e2 = [0, 1, 0]</c>, and 
      /// <c>e1 = [0, 0, 1]</c>. Then the vectors <c>y1, y2, y2</c> become
      /// the columns of the inverse of <b>A</b>.
      /// </para> 
      /// 
      /// <para>
      /// The matrix from the factored form <c>LU</c> is supplied
      /// and used to compute the inverse.  
      /// This is useful if matrix decomposition needs to be done only once 
      /// if the inverse and a linear solve are required.
      /// </para>
      /// </remarks>
      public FloatComplexMatrix Inverse()
      {
         if ( IsSingular )
         {
            throw new SingularMatrixException( "Attempted to invert a " +
                                               "singular matrix." );
         }

         // Solving against the identity yields A^-1 one column at a time; each column of the
         // result is A^-1 times e_j.
         FloatComplexMatrix eye = new FloatComplexMatrix( Rows, Cols );
         eye.Diagonal().Set( Slice.All, (FloatComplex)1.0F );

         return Solve( eye );
      }

      /// <summary>
      /// Computes the determinant of the decomposed matrix.
      /// </summary>
      /// 
      /// <returns>Determinant of matrix <c>A</c>.</returns>
      ///
      /// <remarks>
      /// <para>
      /// Computed from the LU decomposition.
      /// </para> 
      /// </remarks>
      public FloatComplex Determinant()
      {
         // An exactly zero pivot makes the determinant zero, so the product is skipped.
         if ( IsSingular )
         {
            return (FloatComplex)0.0F;
         }
         else
         {
            int sign = 1;
            // Each row swap flips the sign. The kernel returns the pivot indices 0-based, so a row
            // with no swap holds its own index i.
            for ( int i = 0; i < ipvt_.Length; i++ )
            {
               if ( i != ipvt_[i] )
               {
                  sign = -sign;
               }
            }
            // The determinant of L is 1, so det(A) = sign times the product of U's diagonal.
            // Example: d = {2, 3} with one swap gives -6.
            return sign * NMathFunctions.Product( d_ );
         }
      }

      /// <summary>
      /// Computes an estimate of the reciprocal of the condition number in the 
      /// <c>1</c>-norm.
      /// </summary>
      ///
      /// <returns>Reciprocal of condition number.</returns>
      ///
      /// <remarks>
      /// <para>
      /// The reciprocal of the condition number is useful for determining
      /// the singularity of <c>A</c> and for estimating round-off errors 
      /// in solving the system of equations <c>A * X = B</c>.
      /// </para>
      /// 
      /// <para>
      /// This function computes only an estimate in the <c>1</c> norm,
      /// because the exact calculation of the value would be too much 
      /// computational effort for the small improvement in performance. 
      /// In actual fact, the exact value would be the same as 
      /// the estimate in 99.99% of the time.
      /// </para>
      ///
      /// <para>
      /// The condition number is not computed by the factorization
      /// routines because if all that is  needed is the factored matrix, 
      /// the computational burden of computing the condition number 
      /// is wasted.
      /// </para>
      ///
      /// <para> 
      /// This class uses <c>dgecon</c> from LAPACK to estimate
      /// the condition number.  For more information see the LAPACK guide.
      /// </para>
      /// </remarks>
      public float ConditionNumber()
      {
         return ConditionNumber( NormType.OneNorm );
      }

      /// <summary>
      /// Computes an estimate of the reciprocal of the condition number in the 
      /// specified norm.
      /// </summary>
      ///
      /// <returns>Reciprocal of condition number.</returns>
      ///
      /// <remarks>
      /// <para>
      /// The reciprocal of the condition number is useful for determining
      /// the singularity of <c>A</c> and for estimating round-off errors 
      /// in solving the system of equations <c>A * X = B</c>.
      /// </para>
      /// 
      /// <para>
      /// This function computes only an estimate in the specified norm,
      /// because the exact calculation of the value would be too much 
      /// computational effort for the small improvement in performance. 
      /// In actual fact, the exact value would be the same as 
      /// the estimate in 99.99% of the time.
      /// </para>
      ///
      /// <para>
      /// The condition number is not computed by the factorization
      /// routines because if all that is  needed is the factored matrix, 
      /// the computational burden of computing the condition number 
      /// is wasted.
      /// </para>
      ///
      /// <para> 
      /// This class uses <c>dgecon</c> from LAPACK to estimate
      /// the condition number.  For more information see the LAPACK guide.
      /// </para>
      /// </remarks>
      public float ConditionNumber( NormType norm )
      {
         // A singular matrix has a reciprocal condition number of zero, so the estimator is not
         // called.
         if ( IsSingular )
         {
            return 0.0F;
         }

         sbyte normType;
         float matrixNorm;
         switch ( norm )
         {
            case NormType.OneNorm:
               // The estimator needs the norm of the original A, which Factor stored before
               // overwriting the factors. If Factor skipped the estimate, -1 is passed.
               matrixNorm = oneNorm_;
               normType = (sbyte)'1';
               break;
            case NormType.InfinityNorm:
               matrixNorm = infNorm_;
               normType = (sbyte)'I';
               break;
            default:
               throw new InvalidArgumentException( "Invalid norm type in " +
                                                   "FloatComplexTriDiagFact" +
                                                   "::ConditionNumber." );
         }

         float rcond = 
            MatrixDotNetBlas.CondNumberFromTriDiagLU( normType,
                                                      d_.Length,
                                                      dl_.DataBlock,
                                                      d_.DataBlock,
                                                      du_.DataBlock,
                                                      du2_.DataBlock,
                                                      ipvt_,
                                                      matrixNorm );
         // A negative result is read as an argument error code and reported with its sign flipped.
         if ( rcond < 0.0F )
         {
            string msg = 
               "Ivalid parameter in call to " +
               "MatrixDotNetBlas.CondNumberFromTriDiagLU: " + (-rcond);
            throw new NMathException( msg );
         }

         return rcond;
      }

      #endregion

      #region Serialization Methods

      // Used for Serializable

      private const string PivotsName = "Pivots";
      private const string InfoName = "Info";
      private const string OneNormName = "OneNorm";
      private const string InfNormName = "InfNorm";
      private const string DiagonalName = "Diagonal";
      private const string LowerDiagonalName = "LowerDiagonal";
      private const string FirstUpperDiagonalName = "FirstUpperDiagonal";
      private const string SecondUpperDiagonalName = "SecondUpperDiagonal";

      // ISerializable serialization method.
      public void GetObjectData( SerializationInfo si, 
                                 StreamingContext ctx )
      {
         si.AddValue( DiagonalName, d_ );
         si.AddValue( LowerDiagonalName, dl_ );
         si.AddValue( FirstUpperDiagonalName, du_ );
         si.AddValue( SecondUpperDiagonalName, du2_ );
         si.AddValue( PivotsName, ipvt_ );
         si.AddValue( InfoName, info_ );
         si.AddValue( OneNormName, oneNorm_ );
         si.AddValue( InfNormName, infNorm_ );
      }    

      #endregion

      #region ICloneable Members
      /// <summary>
      /// Returns a deep copy of the current instance.
      /// </summary>
      /// 
      /// <returns>
      /// A deep copy of the current instance.
      /// </returns>
      /// 
      public object Clone()
      {
         FloatComplexTriDiagFact tridiagFact = new FloatComplexTriDiagFact();

         tridiagFact.d_ = (FloatComplexVector)d_.Clone();
         tridiagFact.dl_ = (FloatComplexVector)dl_.Clone();
         tridiagFact.du_ = (FloatComplexVector)du_.Clone();
         tridiagFact.du2_ = (FloatComplexVector)du2_.Clone();
         tridiagFact.ipvt_ = new int[ipvt_.Length];
         Array.Copy( ipvt_, tridiagFact.ipvt_, ipvt_.Length );
         tridiagFact.oneNorm_ = oneNorm_;
         tridiagFact.infNorm_ = infNorm_;
         tridiagFact.info_ = info_;

         return tridiagFact;
      }
      #endregion

      internal void Factor( FloatComplexTriDiagMatrix A, bool estimateCond )
      {
         // The stored diagonals assume an n by n matrix; Rows and Cols both return d_.Length.
         if ( A.Rows != A.Cols )
         {
            throw new MatrixNotSquareException( "Factor tridiagonal matrix.",
                                                A.Rows, A.Cols );
         }

         if ( estimateCond )
         {
            // Norms must be taken from A before the copied diagonals are factored.
            oneNorm_ = MatrixFunctions.OneNorm( A );
            infNorm_ = MatrixFunctions.InfinityNorm( A );
         }
         else
         {
            oneNorm_ = -1.0F;
            infNorm_ = -1.0F;
         }

         // Copies of the diagonals are handed to LAPACK, which overwrites them in place, so A is
         // left unchanged.
         dl_ = (FloatComplexVector)A.Diagonal(-1).Clone();
         d_ = (FloatComplexVector)A.Diagonal().Clone();
         du_ = (FloatComplexVector)A.Diagonal(1).Clone();
         // The superdiagonal two above the main diagonal is copied only to allocate storage of
         // length n-2; the factorization writes it.
         du2_ = (FloatComplexVector)A.Diagonal(2).Clone();
         // One pivot slot per row.
         ipvt_ = new int[A.Rows];

         info_ = MatrixDotNetBlas.TriDiagLUFact( A.Rows,
                                                 dl_.DataBlock,
                                                 d_.DataBlock,
                                                 du_.DataBlock,
                                                 du2_.DataBlock,
                                                 ipvt_ );
      }

      private static LicenseChecker license = new LicenseChecker();
   }
}
