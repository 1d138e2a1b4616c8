using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using CenterSpace.NMath.Core;

#pragma warning disable 1591

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Class used to solve linear least squares problems.
  /// </summary>
  [Serializable]
  public class DoubleSVDLeastSq: ICloneable, ISerializable
  {
    private const string SolutionName = "Solution";
    private const string SVDecompName = "SVDecomp";
    #region Static License Check

    static LicenseChecker license = new LicenseChecker();

    #endregion


    #region Protected Instance Fields

    private DoubleSVDecomp decomp_;
    private DoubleVector soln_ = new DoubleVector(0);
    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new <c>DoubleSVDLeastSq</c> instance.
    /// </summary>
    public DoubleSVDLeastSq()
    {
      decomp_ = new DoubleSVDecomp();
    }

    /// <summary>
    /// Creates a new <c>DoubleSVDLeastSq</c> instance given 
    /// the matrix of the least squares problem.
    /// </summary>
    /// <param name="A">Matrix of leaset squares problem.</param>
    public DoubleSVDLeastSq(DoubleMatrix A)
    {
      Factor(A, 0);
    }

    /// <summary>
    /// Creates a new <c>DoubleSVDLeastSq</c> instance given 
    /// the matrix of the least squares problem and a tolerance used
    /// to determine rank.
    /// </summary>
    /// <param name="A">Matrix of least squares problem.</param>
    public DoubleSVDLeastSq(DoubleMatrix A, double tolerance)
    {
      Factor(A, tolerance);
    }

    #endregion

    #region Factorizing methods

    /// <summary>
    /// Computes the singular value decomposition of A, and truncates
    /// the singular vectors associated with the smallest singular values.
    /// </summary>
    /// <param name="A">The matrix to factor.</param>
    /// <param name="tolerance">
    /// Use singular vectors whose corresponding singular values are >
    /// than this number when solving.  The rule of thumb is to
    /// use all those vectors which correspond to singular
    /// values greater than the largest singular value times
    /// max(A.Rows, A.Cols).
    /// </param>
    public void Factor(DoubleMatrix A, double tolerance)
    {
      // Always computes both economy-sized U and V, which Solve and ResidualVector need.
      decomp_ = new DoubleSVDecomp(A);
      // A tolerance at or below zero keeps every singular vector.
      if (tolerance > 0)
        decomp_.Truncate(tolerance);
    }

    /// <summary>
    /// Computes the singular value decomposition of A.
    /// </summary>
    /// <param name="A">The matrix to factor.</param>
    public void Factor(DoubleMatrix A)
    {
      Factor(A, 0);
    }

    #endregion

    #region Public Properties
    /// <summary>
    /// The number of rows in the <c>A</c> matrix.
    /// </summary>
    public int Rows { get { return decomp_.Rows; } }
    /// <summary>
    /// The number of columns in the <c>A</c> matrix.
    /// </summary>
    public int Cols { get { return decomp_.Cols; } }
    /// <summary>
    /// The rank of the <c>A</c> matrix.
    /// </summary>
    public int Rank { get { return decomp_.Rank; } }

    /// <summary>
    /// True if the matrix has full rank, false otherwise.
    /// </summary>
    public bool IsGood
    {
      get
      {
        // Rank counts leading nonzero singular values. If truncation zeroes any of them, Rank
        // falls below Cols and the matrix is reported as not good.
        if (Rows < Cols || Rank < Cols)
          return false;
        return true;
      }
    }

    /// <summary>
    /// True if the singular value decomposition failed, false otherwise.
    /// </summary>
    public bool Fail
    {
      get
      {
        return decomp_.Fail;
      }
    }
    #endregion


    #region Solving method
    /// <summary>
    /// Solve least squares system of equations.
    /// </summary>
    /// <param name="b">Right hand side of least squares system.</param>
    /// <returns></returns>
    public DoubleVector Solve(DoubleVector b)
    {
      // b needs one entry per row of A. Cols is passed only for the exception message.
      if (b.Length != Rows)
      {
        throw new MismatchedSizeException(
          "Solve SVD Least Squares.", Rows, Cols, b.Length);
      }
      // x = V (U-transpose b / s), with the division taken elementwise over the nonzero singular
      // values only; a coefficient whose value is zero (rank deficiency or truncation) stays zero.
      // If U-transpose b = (6, 2) and s = (3, 0), the coefficients are (2, 0) before multiplying by V.
      int rank = Rank;
      DoubleVector coefficients =
        NMathFunctions.TransposeProduct(decomp_.LeftVectors, b);
      for (int i = 0; i < coefficients.Length; i++)
        coefficients[i] = i < rank ? coefficients[i] / decomp_.SingularValues[i] : 0;
      soln_ =
        NMathFunctions.Product(decomp_.RightVectors, coefficients);

      return soln_;
    }
    #endregion

    #region Calculation methods

    /// <summary>
    /// Computes the residual vector, <c>A</c>&#190; - <c>b</c>.
    /// </summary>
    /// <param name="b">The right hand side of the least squares system.</param>
    /// <returns>A vector.</returns>
    public DoubleVector ResidualVector(DoubleVector b)
    {
      // Rebuilds A x as U (s * V-transpose x) from the last stored solution, with the values
      // that pair with the columns V keeps after truncation. b should match the right-hand side
      // given to Solve.
      DoubleVector sVTx =
        NMathFunctions.TransposeProduct(decomp_.RightVectors, soln_) *
        decomp_.SingularValues[new Slice(0, decomp_.RightVectors.Cols)];

      return NMathFunctions.Product(decomp_.LeftVectors, sVTx) - b;
    }


    /// <summary>
    /// Computes 2-norm of residual vector squared.
    /// </summary>
    /// <returns>The 2-norm squared of the residual vector</returns>
    public double ResidualNormSqr(DoubleVector b)
    {
      DoubleVector residual;
      double rNorm;
      residual = ResidualVector(b);
      rNorm = 0;
      // This is the sum of squares with no square root: a residual of (3, 4) gives 25.
      for (int i = 0; i < residual.Length; i++)
        rNorm = rNorm + residual[i] * residual[i];
      return rNorm;
    }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Creates a deep copy of this <c>DoubleSVDLeastSq</c>.
    /// </summary>
    /// <remarks>
    /// <p>Satisfies the <c>ICloneable</c> contract.</p>
    /// </remarks>
    public object Clone()
    {
      DoubleSVDLeastSq copy = new DoubleSVDLeastSq();
      copy.decomp_ = (DoubleSVDecomp)decomp_.Clone();

      // The copy never shares the solution vector with this instance.
      if (soln_.Length > 0)
        copy.soln_ = (DoubleVector)soln_.Clone();
      else
        copy.soln_ = new DoubleVector(0);

      return copy;
    }

    #endregion

    #region ISerializable members and constructor
    /// <summary>
    /// Constructor for deserializing a <c>DoubleSVDLeastSq</c> 
    /// instance.
    /// </summary>
    /// <param name="si">The serialization info.</param>
    /// <param name="ctx">The streaming context.</param>
    public DoubleSVDLeastSq(SerializationInfo si, StreamingContext ctx)
    {
      // Values are looked up by name, so these names must match the ones written in GetObjectData.
      soln_ = (DoubleVector)si.GetValue(SolutionName, typeof(DoubleVector));
      decomp_ = (DoubleSVDecomp)si.GetValue(SVDecompName, typeof(DoubleSVDecomp));
    }

    /// <summary>
    /// Serialize a <c>DoubleSVDLeastSq</c> instance.
    /// </summary>
    /// <param name="si">The serialization info.</param>
    /// <param name="ctx">The streaming context.</param>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      si.AddValue(SVDecompName, decomp_, decomp_.GetType());
      // A null solution is replaced by an empty vector, so the stored entry is never null.
      if (soln_ == null)
        soln_ = new DoubleVector(0);
      si.AddValue(SolutionName, soln_, soln_.GetType());
    }

    #endregion

  }
}
#pragma warning restore 1591
