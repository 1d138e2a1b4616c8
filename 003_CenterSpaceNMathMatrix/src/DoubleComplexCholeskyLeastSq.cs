using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary> Container for double precision complex matrix Cholesky least squares factorization and solution. </summary>
  ///
  /// <remarks>
  /// <para> DoubleComplexCholeskyLeastSq provides tools to solve an over-determined 
  /// linear system of equations, with no constraints, using Cholesky factorization. 
  /// If A is an M-by-N matrix with M &gt; N, then the matrix equation 
  /// A*x = b generally has no solution. However, the vector x that minimizes 
  /// the residual, A*x - b, in the least squares sense can be obtained by
  /// solving a system of N linear equations.  This method is more efficient 
  /// when the matrix A is over-determined.</para>
  /// 
  /// <para> A system of linear equations can be solved by factoring a matrix into
  /// two triangular systems which are easily solved.  Least squares problems
  /// can thus be solved by various factorization methods. Cholesky decomposition 
  /// is one of these methods.</para>
  /// 
  /// <para>For example, the following code solves a small least squares
  /// problem using Cholesky factorization.</para>    
  ///
  /// <para><code>double[,] matrixData = new double[3,2] {{1, 3}, {-2, -4}, {5, 1}};
  /// DoubleComplexMatrix A = new DoubleComplexMatrix(matrixData);</code></para>
  ///       
  /// <para>Consider the least squares problem A*x = b for a
  /// right-hand side b, where
  /// <code> b = { 1, 2, 3 }</code>.
  /// This system has no solution. Solve <c>A*x = b</c> 
  /// in the least squares sense.</para>
  /// 
  /// <para><code>DoubleComplexCholeskyLeastSq fact = new DoubleComplexCholeskyLeastSq();
  /// fact.Factor(A);
  /// DoubleComplexVector b = new DoubleComplexVector(new double[] {1, 2, 3});
  /// DoubleComplexVector xcs = fact.Solve(b);
  /// DoubleComplexVector r = fact.ResidualVector(b);</code></para>
  ///
  /// <para>The residual, the vector r, is the result of matrix-vector multiplying A by x
  /// and subtracting the right-hand side b.  The objective of the least squares 
  /// solution is to minimize the residual.</para> 
  /// 
  /// <para>To measure how good the result is, compute the norm of the residual, r, using
  /// the method <c>ResidualNormSqr</c>. If the residual is zero, then the
  /// least squares problem A*x = b has an exact solution. If the residual
  /// is not zero, then the least squares solution is not exact.</para>
  /// 
  /// </remarks>
  [Serializable]
  public class DoubleComplexCholeskyLeastSq : System.ICloneable, System.Runtime.Serialization.ISerializable
  {
    #region Construction

    /// <summary> Construct an empty, independent Cholesky least square factorization object.</summary>
    public DoubleComplexCholeskyLeastSq()
    {
      // An empty 0x0 matrix makes Rows and Cols return 0 before Factor is called.
      AT_ = new DoubleComplexMatrix(0, 0);
      choleskyFact_ = new DoubleHermitianPDFact();
    }

    /// <summary> Construct a Cholesky least square factorization from an over-determined matrix.</summary>
    ///
    /// <param name="A"> The over-determined <c>DoubleComplexMatrix</c>.</param>
    ///
    public DoubleComplexCholeskyLeastSq( DoubleComplexMatrix A )
    {
      // The soln_ field initializer has already run, so ResidualVector and Clone see an empty
      // solution until Solve is called.
      Factor(A);
    }
    #endregion

    #region ISerializable Members
    private const string SolutionName = "Solution";
    private const string ATransposeName = "ATranspose";
    private const string FactName = "FactName";

    #region Construction
    /// <summary>Deserialization constructor.</summary>
    public DoubleComplexCholeskyLeastSq(System.Runtime.Serialization.SerializationInfo si,
                              System.Runtime.Serialization.StreamingContext ctx)
    {
      // The fields are read back under the same names that GetObjectData writes.
      choleskyFact_ = (DoubleHermitianPDFact) si.GetValue(FactName, typeof(DoubleHermitianPDFact));
      soln_ = (DoubleComplexVector) si.GetValue(SolutionName, typeof(DoubleComplexVector));
      AT_   = (DoubleComplexMatrix) si.GetValue(ATransposeName, typeof(DoubleComplexMatrix));
    }
    #endregion

    #endregion

    #region Properties

    /// <value> Number of rows in this least square problem. </value>
    public int Rows
    {
      // AT_ holds the conjugate transpose of A, so the rows of A are its columns.
      get { return AT_.Cols; }
    }

    /// <value> Number of columns in this least square problem.  </value>
    public int Cols
    {
      get { return AT_.Rows; }
    }

    /// <value> <c>true</c> if the factorization is good; <c>false</c> otherwise.  </value>
    public bool IsGood
    {
      get { return choleskyFact_.IsGood; }
    }

    #endregion
    
    #region Methods


    #region Factor

    /// <summary> Factor an over-determined least squares problem with Cholesky factorization. </summary>
    ///
    /// <param name="A"> The over-determined <c>DoubleComplexMatrix</c>.</param>
    ///
    public void Factor( DoubleComplexMatrix A )
    {
        // The cloned conjugate transpose A^H is kept for Solve and ResidualVector, so later
        // changes to the caller's A do not affect this object.
        AT_ = (DoubleComplexMatrix)A.ConjTranspose().Clone();

        // This forms the normal equations matrix A^H*A, which is N-by-N for an M-by-N matrix A and
        // Hermitian.
        DoubleHermitianMatrix ATA = new DoubleHermitianMatrix( NMathFunctions.Product(AT_,A) );

        // Cholesky factorization needs A^H*A to be positive definite; IsGood reports whether it
        // succeeded.
        choleskyFact_ = new DoubleHermitianPDFact(ATA);
    }

    #endregion

    #region Solve

    /// <summary> Solve the least squares problem. </summary>
    ///
    /// <param name="b"> The right-hand side.</param>
    ///
    /// <returns>
    /// The solution vector <c>x</c> to the input least squares problem, <c>Ax = b</c>.
    /// </returns>
    ///
    /// <exception cref="MismatchedSizeException"> 
    /// thrown if <paramref name="b"/> does not have the same number of rows
    /// as the matrix that was factored
    /// </exception>
    public DoubleComplexVector Solve( DoubleComplexVector b )
    {
      // b must have one entry per row of A, that is, M entries.
      if( b.Length != Rows )
        throw new MismatchedSizeException( "Solve Cholesky Least Squares.", Rows, Cols, b.Length );

      // Right-hand side of the normal equations, A^H*b, with length N.
      DoubleComplexVector y = NMathFunctions.Product(AT_, b);

      // The solution is stored so that ResidualVector can use it; each call replaces the previous
      // one.
      soln_ = choleskyFact_.Solve(y);
      return soln_;
    }
    #endregion

    #region Helper Methods

    /// <summary> Returns the residual vector, <c>r = Ax - b</c>. </summary>
    /// 
    /// <param name="b"> The right hand side used to solve the least squares problem. </param>
    /// 
    /// <returns>The residual vector.</returns>
    public DoubleComplexVector ResidualVector(DoubleComplexVector b)
    {
        // Applies A = (A^H)^H to the stored solution, so it uses the x from the most recent Solve,
        // whatever b was passed to that call.
        return NMathFunctions.ConjTransposeProduct(AT_, soln_) - b;
    }

    /// <summary> Returns the squared residual norm, <c> || Ax - b || ^ 2</c>. </summary>
    /// 
    /// <param name="b"> The right hand side used to solve the least squares problem. </param>
    /// 
    /// <returns>The squared residual norm, || Ax - b || ^ 2.</returns>
    public double ResidualNormSqr(DoubleComplexVector b)
    {
      DoubleComplexVector r = ResidualVector(b);

      double rnSqr = 0;
      for( int i = 0; i < r.Length; i++ ) {
          // Adds |r_i|^2 for each entry; r_i = 3+4i contributes 9 + 16 = 25.
          rnSqr += r[i].Real*r[i].Real + r[i].Imag*r[i].Imag;
      }
      return rnSqr;
    }
    #endregion

    #region Cloning

    /// <summary> 
    /// Creates a copy of this DoubleComplexCholeskyLeastSq.
    /// </summary>
    public object Clone() 
    {
      DoubleComplexCholeskyLeastSq copy = new DoubleComplexCholeskyLeastSq();

      copy.AT_ = (DoubleComplexMatrix) AT_.Clone();

      // An empty solution is given a fresh empty vector instead of being cloned.
      if (soln_.Length > 0) 
        copy.soln_ = (DoubleComplexVector) soln_.Clone();
      else
        copy.soln_ = new DoubleComplexVector(0);

      copy.choleskyFact_ = (DoubleHermitianPDFact) choleskyFact_.Clone();

      return copy;
    }
    #endregion

    #region Serialization
    /// <summary> Serialize. </summary>
    /// <param name="si">serialization information</param>
    /// <param name="ctx">streaming context</param>
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo si,
                              System.Runtime.Serialization.StreamingContext ctx)
    {
      si.AddValue( FactName, choleskyFact_, choleskyFact_.GetType());
      si.AddValue( ATransposeName, AT_, AT_.GetType());
      // A null solution is stored as an empty vector, so the deserialization constructor always
      // gets a vector back.
      if (soln_ == null)
        soln_ = new DoubleComplexVector(0);
      si.AddValue(SolutionName, soln_, soln_.GetType() );
    }

    #endregion

    #endregion

    #region Private Implementation

    private DoubleHermitianPDFact choleskyFact_;
    private DoubleComplexMatrix AT_;
    /// <summary>
    /// Starts empty so that Clone and serialization have a vector even before Solve runs.
    /// </summary>
    private DoubleComplexVector soln_ = new DoubleComplexVector(0);

    #endregion

    private static LicenseChecker license = new LicenseChecker();
  }
}
