using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
   /// <summary>
   /// Serializable class that solves a least squares
   /// linear system using the singular value decomposition.
   /// </summary>
   ///
   /// <remarks> 
   /// <para> 
   /// The least squares solve, <b>A</b><c> * x = </c><b>b</b>, finds <c>x</c>
   /// such that <c>| A x - b |<sup>2</sup></c> is minimized over the space of
   /// complex (n vectors) <c>x</c>.  Matrix <b>A</b> can by under,
   /// overdetermined or rank deficient.
   /// </para>
   ///
   /// <para> 
   /// An <see cref="FloatComplexSVDLeastSq"/> first decomposes the matrix <b>A</b>
   /// into singular vectors, <b>U</b> and <b>V</b>, and singular values,
   /// <b>S</b>.  Then the least squares solution is computed from these
   /// matrices [Sec 5.2 Matrix Computation, Golub and Van Loan, 1989].
   /// </para>
   /// 
   /// <para>
   /// When using the singular value decomposition to compute the least square
   /// solution, the singular values can be clipped or truncated
   /// at some tolerance (as suggested in [Sec. 2.6.1, Numerical
   /// Recipes, Press et al, 1986]). This is done to eliminate instability
   /// in the computation of the solution due solely to the condition of the
   /// matrix <b>A</b>.  In some instances, these computationaly artifacts
   /// can dominate the solution, giving a nonsensical result that can't
   /// be used.  To truncate small singular values, pass a positive 
   /// tolerance to <see 
   /// cref="FloatComplexSVDLeastSq(FloatComplexMatrix,float)"/>.
   /// </para>
   ///
   /// <para>
   /// With an <see cref="FloatComplexSVDLeastSq"/> object you can solve many
   /// least squares problems, for different vectors <b>b</b>, without
   /// requiring the objected to be refactored; just call <see
   /// cref="Solve(FloatComplexVector)"/> for each <b>b</b>.
   /// In this context, the <see cref="FloatComplexSVDLeastSq"/> object really provides
   /// a function for computing the generalized inverse of <b>A</b>,
   /// because <c>A<sup>+</sup> x</c> <b>b</b> is equivalent to <see
   /// cref="Solve(FloatComplexVector)"/>.
   /// </para>
   ///
   /// <para>
   /// The <see cref="FloatComplexSVDLeastSq"/> also has methods that provide
   /// a residual vectorand norm for each solution computed.  This
   /// quantitity can be used to indicate how well the matrix equation is
   /// satisfied for a given solution vector <b>x</b>.  The residual vector
   /// is <b>A</b><c> x </c> - <b>b</b> and the residual norm squared is its
   /// square norm.
   /// </para>
   ///
   /// <para> 
   /// This class uses the implicitly shifted QR method to compute the
   /// singular value decomposition.  Type correct wrappers of the LAPACK
   /// routines <c>dgesdd/dgesvd</c> are called. Those LAPACK routines are based on the
   /// subroutine <c>svd</c> from LINPACK.
   /// </para>
   ///  
   /// </remarks>
   ///
   /// <seealso cref="FloatComplexSVDLeastSq(FloatComplexMatrix)"/>
   /// <seealso cref="FloatComplexSVDLeastSq(FloatComplexMatrix,float)"/> 
   /// <seealso cref="FloatComplexSVDecomp"/>
   /// <seealso cref="FloatComplexSVDecompServer"/> 
   [Serializable]
   public class FloatComplexSVDLeastSq : ICloneable, ISerializable
   {
      #region Fields

      /// <summary>
      /// Always non-null after any constructor; the default constructor stores an empty
      /// decomposition whose fields are null until Factor runs.
      /// </summary>
      private FloatComplexSVDecomp decomp_;  // Singular value decomposition
      /// <summary>
      /// Last solution from Solve, used by ResidualVector; it starts with length zero so Clone and
      /// serialization have something to copy before any solve.
      /// </summary>
      private FloatComplexVector soln_ = new FloatComplexVector(0);    // Least squares solution

      #endregion

      #region Construction

      /// <summary>
      /// Constructs an undefined least squares decomposition.
      /// </summary>
      ///
      /// <remarks>
      /// <para>
      /// This method is useful for constructing an array of least squares
      /// decompositions.  Even though the decompositions are undefined,
      /// they are otherwise fully constructed.  The decompositions should
      /// be properly computed before the object is used.  (This is done with
      /// the <see cref="Factor(FloatComplexMatrix)"/> and <see
      /// cref="Factor(FloatComplexMatrix,float)"/> methods.)  
      /// </para>
      /// </remarks>
      public FloatComplexSVDLeastSq()
      {
         decomp_ = new FloatComplexSVDecomp();
      }

      /// <summary>
      /// Computes the least squares decomposition of matrix A.
      /// </summary>
      ///
      /// <remarks>
      /// <para>
      /// The constructor will decompose the given
      /// matrix using the singular value decomposition.  Then the object
      /// can be used to compute a least squares solution of a given vector. 
      /// </para>
      /// </remarks>
      public FloatComplexSVDLeastSq( FloatComplexMatrix A ) 
      {
         // A tolerance of zero means no truncation.
         Factor( A, 0.0F );
      }

      /// <summary>
      /// Computes the least squares decomposition of matrix A with a 
      /// truncated singular value decomposition.
      /// </summary>
      /// 
      /// <remarks> 
      /// <para>
      /// The constructor will decompose the given
      /// matrix using the singular value decomposition.
      /// Singular values are truncated at a tolerance. That is, singular
      /// then the object can be used to compute a least squares 
      /// solution of a given vector. 
      /// </para>
      /// </remarks>
      public FloatComplexSVDLeastSq( FloatComplexMatrix A, float tolerance )
      {
         Factor( A, tolerance );
      }

      // User ISerializable deserialization constructor
      /// <summary>
      /// ISerializable deserialization constructor.  
      /// </summary>
      public FloatComplexSVDLeastSq( SerializationInfo si, 
                                     StreamingContext ctx )
      {
         soln_ = 
            (FloatComplexVector)si.GetValue( SolutionName, 
                                         typeof(FloatComplexVector) );
         decomp_ = 
            (FloatComplexSVDecomp)si.GetValue( SVDecompName,
                                               typeof(FloatComplexSVDecomp) );
      }


      #endregion Construction

      #region Properties

      /// <summary>Rows of matrix decomposed.</summary>
      public int Rows    { get { return decomp_.Rows; } }
      /// <summary>Columns of matrix decomposed.</summary>
      public int Cols    { get { return decomp_.Cols; } }
      /// <summary>
      ///  The rank of the original matrix.
      /// </summary>
      ///
      /// <remarks>
      /// <para> 
      /// Numeric rank computed as number of positive singular values.
      /// </para>
      /// </remarks>
      public int Rank      { get { return decomp_.Rank; } }
      /// <summary>
      /// Is the least squares problem well defined?
      /// </summary>
      ///
      /// <remarks>
      /// <para>
      /// If <c>IsGood</c> is <c>false</c>,
      /// the least squares solution obtained from <see
      /// cref="Solve(FloatComplexVector)"/> may be suspect.  
      /// </para>
      ///
      /// <para>
      /// <c>IsGood</c> returns true if the number of equations is
      /// greater than or equal to the number of unknowns and the rank
      /// of the coefficient matrix is equal to the number of unknowns.  This
      /// last condition indicates the least squares problem has a unique \
      /// solution.
      /// </para>
      /// </remarks>
      public bool IsGood
      {
         get
         {
            // False when there are fewer equations than unknowns, or when the positive singular
            // values number fewer than the columns. Example: a 4 by 3 matrix with 2 positive
            // values gives false.
            if ( Rows < Cols || Rank < Cols ) 
            {
               return false;
            }
            return true;
         }
      }
      /// <summary>
      /// Returns <c>true</c> for an unsuccessful decomposition.
      /// </summary>
      public bool Fail
      {
         get { return decomp_.Fail; }
      }

      #endregion

      #region Public Methods


      /// <summary>
      /// Computes the least squares decomposition with the singular value
      /// decomposition, truncating singular values.
      /// </summary>
      /// <param name="A">The matrix for which to compute the decomposition.
      /// </param> 
      ///
      /// <param name="tolerance">The tolerance (or truncation threshold),
      /// a positive value used to truncate singular values. If the tolerance
      /// is less or equal to zero the singular values are not truncated at all. 
      /// </param> 
      ///
      /// <remarks> 
      /// <para> 
      /// The given matrix may be under, over or exactly determined.  If it is
      /// rank deficient and tolerance is not set at a meaningful number, 
      /// it may be impossible to compute a least squares solution with 
      /// <see cref="Solve(FloatComplexVector)"/>.
      /// </para>
      ///
      /// <para> 
      /// This method will allow you to truncate the singular values to a
      /// tolerance lest they cause your least squares linear system to be 
      /// ill-conditioned.  In many cases these small singular values 
      /// arise out of numercial noise and are not meaningful. 
      /// </para>
      /// </remarks>
      public void Factor( FloatComplexMatrix A, float tolerance )
      {
         // Always a full thin decomposition with U and V, because Solve needs both.
         decomp_ = new FloatComplexSVDecomp( A );
         // Tolerance not above zero leaves every singular value in place.
         if ( tolerance > 0.0F )
         {
            // Truncation resizes U and V to the kept columns, so Solve's products stay consistent
            // in size with the shortened count of nonzero values.
            decomp_.Truncate( tolerance );
         }
      }

      /// <summary>
      /// Computes the least squares decomposition with the singular value
      /// decomposition,
      /// </summary>
      ///
      /// <param name="A">The matrix for which to compute the decomposition.
      /// </param> 
      ///
      /// <remarks> 
      /// <para> 
      /// The given matrix may be under, over or exactly determined.  If it is
      /// rank deficient and tolerance is not set at a meaningful number, 
      /// it may be impossible to compute a least squares solution with 
      /// <see cref="Solve(FloatComplexVector)"/>.
      /// </para>
      /// </remarks>
      public void Factor( FloatComplexMatrix A )
      {
         Factor( A, 0.0F );
      }
      /// <summary>
      /// Computes the solution to the least squares linear system 
      /// <c>A x = b</c>.
      /// </summary>
      /// 
      /// <param name="b">A vector</param>
      /// <returns>The solution vector, x.</returns>
      ///
      /// <remarks>
      /// <para>
      /// This function finds <c>x</c> such that <c>| A x - b |<sup>2</sup></c> is 
      /// minimized over the space of complex (n vectors) <c>x</c>.
      /// </para>
      /// 
      /// <para>
      /// You can solve many least squares problems, for different vectors
      /// <b>b</b>, without requiring the objected to be refactored; 
      /// just call <see cref="Solve(FloatComplexVector)"/> for
      /// each <b>b</b>.
      /// </para>
      ///
      /// <para>
      /// In this context, the <see cref="FloatComplexSVDLeastSq"/> object really 
      /// provides
      /// a function for computing the generalized inverse of <b>A</b>,
      /// because <c>A<sup>+</sup> x</c> <b>b</b> is equivalent to <see
      /// cref="Solve(FloatComplexVector)"/>.
      /// </para>
      /// </remarks>
      ///
      /// <exception cref="MismatchedSizeException">
      /// The given vector must the same number of rows as the matrix
      /// that was decomposed.
      /// </exception> 
      public FloatComplexVector Solve( FloatComplexVector b )
      {
         // LAPACK deceives you!! 
         // The LAPACK routine says it returns V', when it
         // really returns the conjgate transpose V*.
         // Using the documentation to calculate this incorrectly
         // leads to a mathematically inccorrect solution.

         if ( b.Length != Rows )
         {
            throw new MismatchedSizeException( "Solve SVD Least Squares.",
                                               Rows, Cols, b.Length );
         }

         // U^H b has one entry per column of U: the number of singular values in a thin
         // decomposition, or the number kept after truncation.
         int rank = Rank;
         FloatComplexVector coefficients = 
            NMathFunctions.ConjTransposeProduct( decomp_.LeftVectors, b );
         // x = V (U^H b ./ s) over the nonzero singular values; an entry paired with a zero value
         // (rank deficiency or truncation) stays zero. Example: U = I,
         // V = I, s = {2, 0}, b = {2, 8} gives x = {1, 0}.
         for ( int i = 0; i < coefficients.Length; i++ )
            coefficients[i] = i < rank ? coefficients[i] / decomp_.SingularValues[i] : 0.0F;
         soln_ = 
           NMathFunctions.Product( decomp_.RightVectors, coefficients );

         return soln_;
      } 

      /// <summary>
      /// Computes the residual vector for a solution computed with
      /// <see cref="Solve(FloatComplexVector)"/>.
      /// </summary>
      /// 
      /// <param name="b">The right hand side vector used with
      /// <see cref="Solve(FloatComplexVector)"/>.
      /// </param>
      ///
      public FloatComplexVector ResidualVector( FloatComplexVector b )
      {
         // LAPACK deceives you!! 
         // The LAPACK routine says it returns V', when it
         // really returns the complex conjgate of V'.
         // Using the documentation to calculate this incorrectly
         // leads to a mathematically inccorrect solution.
         FloatComplexVector VHx = 
            NMathFunctions.ConjTransposeProduct( decomp_.RightVectors, soln_ );
         // Only the values that pair with the columns V keeps after truncation take part.
         FloatComplexVector sVHx = VHx * (FloatComplexVector)decomp_.SingularValues[
            new Slice( 0, decomp_.RightVectors.Cols ) ];
         FloatComplexVector Ax = 
            NMathFunctions.Product( decomp_.LeftVectors, sVHx );

         // The sign is A x minus b, matching the class description.
         return Ax - b;
      }

      /// <summary>
      /// Computes the norm (squared) of the residual vector for a solution
      /// computed with <see cref="Solve(FloatComplexVector)"/>.
      /// </summary>
      /// 
      /// <param name="b">The right hand side vector used used with
      /// <see cref="Solve(FloatComplexVector)"/>.
      /// </param>
      public float ResidualNormSqr( FloatComplexVector b )
      {
         FloatComplexVector r = ResidualVector( b );
         // Sums in double so that many float terms lose less precision before the final narrowing.
         double normSquared = 0.0;
         for ( int i= 0; i < r.Length; i++ ) 
         {
            // |z|^2 = re^2 + im^2. Example: r = {3+4i} gives 25.
            normSquared += r[i].Real * r[i].Real + r[i].Imag * r[i].Imag;
         }
         return (float)normSquared;
      }
      #endregion Public Methods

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
         FloatComplexSVDLeastSq lsq = new FloatComplexSVDLeastSq();
         lsq.decomp_ = (FloatComplexSVDecomp)decomp_.Clone();

         // An empty solution gets a fresh empty vector instead of a clone.
         if ( soln_.Length > 0 )
         {
            lsq.soln_ = (FloatComplexVector)soln_.Clone();
         }
         else
         {
            lsq.soln_ = new FloatComplexVector(0);
         }
         return lsq;
      }
      #endregion

      // Used for Serializable

      private const string SolutionName = "Solution";
      private const string SVDecompName = "SVDecomp";

      // ISerializable serialization method.
      /// <summary>
      /// ISerializable serialization method.
      /// </summary>
      public void GetObjectData( SerializationInfo si, 
       StreamingContext ctx )
      {
         // The decomposition is serialized through its own ISerializable implementation.
         si.AddValue( SVDecompName, decomp_, decomp_.GetType() );

         // The solution is replaced with an empty vector when null, so deserialization always
         // reads a vector back.
         if ( soln_ == null )
         {
            soln_ = new FloatComplexVector(0);
         }
         si.AddValue( SolutionName, soln_, soln_.GetType() );
      }    

      private static LicenseChecker license = new LicenseChecker();
   }
}
