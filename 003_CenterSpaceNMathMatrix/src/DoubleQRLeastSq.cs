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
  public class DoubleQRLeastSq: ICloneable, ISerializable
  {
    private const string SolutionName = "Solution";
    private const string QRDecompName = "QRDecomp";
    private const string RankName = "Rank";
    #region Static License Check

    static LicenseChecker license = new LicenseChecker();

    #endregion


    #region Protected Instance Fields

    private DoubleQRDecomp decomp_;
    private int rank_;
    private DoubleVector soln_ = new DoubleVector(0);
    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new <c>DoubleQRLeastSq</c> instance.
    /// </summary>
    public DoubleQRLeastSq()
    {
      decomp_ = new DoubleQRDecomp();
    }

    /// <summary>
    /// Creates a new <c>DoubleQRLeastSq</c> instance given 
    /// the matrix of the least squares problem.
    /// </summary>
    /// <param name="A">Matrix of the leaset squares problem.</param>
    public DoubleQRLeastSq(DoubleMatrix A)
    {
      Factor(A, 0);
    }

    /// <summary>
    /// Creates a new <c>DoubleQRLeastSq</c> instance given 
    /// the matrix of the least squares problem and a tolerance used
    /// to determine rank.
    /// </summary>
    /// <param name="A">Matrix of the least squares problem.</param>
    public DoubleQRLeastSq(DoubleMatrix A, double tolerance)
    {
      Factor(A, tolerance);
    }

    #endregion

    #region Factorizing methods

    /// <summary>
    /// Computes the part of the QR decomposition relevant to this class and
    /// determines the rank of the matrix given a tolerance.
    /// </summary>
    /// <param name="A">The matrix to factor.</param>
    /// <param name="tolerance">
    /// A number used to determine the rank of the matrix.  If |R[i,i]| is
    /// less than tolerance, then the ith row is considered rank deficient.
    /// </param>
    public void Factor(DoubleMatrix A, double tolerance)
    {
      decomp_ = new DoubleQRDecomp(A);
      DoubleMatrix R = decomp_.R;

      // Only the leading min(Rows, Cols) diagonal entries of R exist, so the rank can never exceed
      // that; a 5x3 matrix checks R[0,0] through R[2,2].
      int n = Rows < Cols ? Rows : Cols;
      // The rank counts leading diagonal entries up to the first one whose magnitude is at or
      // below tolerance, and later entries are not looked at. With tolerance 0, only an exact zero
      // stops the count. Example: a diagonal of 4, 0.001, 2 with tolerance 0.01 gives rank 1.
      for (rank_ = 0; rank_ < n; rank_++)
        if (Math.Abs(R[rank_, rank_]) <= tolerance)
          break;
    }

    /// <summary>
    /// Computes the part of the QR decomposition relevant to this class.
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
    public int Rank { get { return rank_; } }

    /// <summary>
    /// True if the matrix has full rank, false otherwise.
    /// </summary>
    public bool IsGood
    {
      get
      {
        // Full rank needs at least as many rows as columns and a rank equal to Cols. A 3x5 matrix
        // is never good, whatever its rank.
        if (Rows < Cols || rank_ < Cols)
          return false;
        return true;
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
          "Solve QR Least Squares.", Rows, Cols, b.Length);
      }
      // Applies Q transpose to b, then the inverse of R, then the column permutation. The result
      // is kept so that ResidualVector can rebuild A times it.
      DoubleVector QTb = decomp_.QTx(b);
      soln_ = decomp_.Px(decomp_.RInvx(QTb));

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
      // Rebuilds A x as Q R P-transpose applied to the last stored solution. b should be the same
      // right-hand side that was passed to Solve.
      return decomp_.Qx(decomp_.Rx(decomp_.PTx(soln_))) - b;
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
      // This is the sum of squares with no square root: a residual of (3, 4) gives 25, not 5.
      for (int i = 0; i < residual.Length; i++)
        rNorm = rNorm + residual[i] * residual[i];
      return rNorm;
    }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Creates a deep copy of this <c>DoubleQRLeastSq</c>.
    /// </summary>
    /// <remarks>
    /// <p>Satisfies the <c>ICloneable</c> contract.</p>
    /// </remarks>
    public object Clone()
    {
      DoubleQRLeastSq copy = new DoubleQRLeastSq();
      copy.decomp_ = (DoubleQRDecomp)decomp_.Clone();
      copy.rank_ = rank_;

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
    /// Constructor for deserializing a <c>DoubleQRLeastSq</c> 
    /// instance.
    /// </summary>
    /// <param name="si">The serialization info.</param>
    /// <param name="ctx">The streaming context.</param>
    public DoubleQRLeastSq(SerializationInfo si, StreamingContext ctx)
    {
      // Values are looked up by name, so these names must match the ones written in GetObjectData.
      // The read order does not matter.
      soln_ = (DoubleVector)si.GetValue(SolutionName, typeof(DoubleVector));
      decomp_ = (DoubleQRDecomp)si.GetValue(QRDecompName, typeof(DoubleQRDecomp));
      rank_ = si.GetInt32(RankName);
    }

    /// <summary>
    /// Serialize a <c>DoubleQRLeastSq</c> instance.
    /// </summary>
    /// <param name="si">The serialization info.</param>
    /// <param name="ctx">The streaming context.</param>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      si.AddValue(QRDecompName, decomp_, decomp_.GetType());
      // A null solution is replaced by an empty vector, so the stored entry is never null.
      if (soln_ == null)
        soln_ = new DoubleVector(0);
      si.AddValue(SolutionName, soln_, soln_.GetType());
      si.AddValue(RankName, rank_);
    }

    #endregion

  }
}
#pragma warning restore 1591
