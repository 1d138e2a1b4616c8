using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  //------------------------------------------------------------------------
  /// <summary>
  /// Single precision Hermitian, positive definite, banded matrix factorization.
  /// </summary>
  /// <remarks>
  /// Note that class does not store a copy of the banded 
  /// <see cref="FloatComplexMatrix"/>; rather it stores a Cholesky
  /// factorization of the matrix.
  ///
  /// <p>
  /// The Hermitian, positive definite, banded matrix factorization is computed
  /// using the Linear Algebra PACKage (LAPACK) routine <b>?PBTRF</b>. 
  /// </p>
  /// </remarks>
  [Serializable()]
  public class FloatHermitianPDBandFact : ICloneable, ISerializable
  {
    #region Constructors

    // used for cloning
    internal FloatHermitianPDBandFact()
    {}

    /// <summary>
    /// Performs the factorization.
    /// </summary>
    public FloatHermitianPDBandFact(FloatHermitianBandMatrix A)
    {
      Factor(A);
    }

    #endregion Constructors

    #region Serialization

    /// <summary>
    /// Constructs a <c>FloatHermitianPDBandFact</c> object from a 
    /// <c>SerializationInfo</c> and <c>StreamingContext</c>.
    /// </summary>
    public FloatHermitianPDBandFact(SerializationInfo si, StreamingContext ctx)
    {
      luFact_ = (FloatComplexMatrix) si.GetValue(LUFactName,
        typeof(FloatComplexMatrix));
      halfBandwidth_ = (int) si.GetValue(HalfBandwidthName, typeof(int));
      info_ = (int) si.GetValue(InfoName, typeof(int));
      oneNorm_ = (float) si.GetValue(OneNormName, typeof(float));
    }

    #endregion Serialization

    #region Properties

    /// <summary>
    /// Number of rows in the matrix factorization.
    /// </summary>
    public int Rows
    {
      get { return luFact_.Cols; }
    }

    /// <summary>
    /// Number of columns in the matrix factorization.
    /// </summary>
    public int Cols
    {
      get { return luFact_.Cols; }
    }

    /// <summary>
    /// Half-bandwidth of the original matrix (not including the diagonal).
    /// </summary>
    public int HalfBandwidth
    {
      get { return halfBandwidth_; }
    }

    /// <summary>
    /// Tests whether band matrix is positive definite.
    /// </summary>
    public bool IsPositiveDefinite
    {
      // Negative info_ values still count as positive definite here.
      get { return info_ > 0 ? false : true; }
    }

    /// <summary>
    /// Tests whether band matrix is positive definite.
    /// </summary>
    public bool IsGood
    {
      get { return IsPositiveDefinite; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Factors the given matrix.
    /// </summary>
    public void Factor(FloatHermitianBandMatrix A)
    {
      Factor(A, true);
    }

    /// <summary>
    /// Solves <c>A*X = B</c>, where <c>A</c> is the original matrix.
    /// </summary>
    /// <returns>the solution matrix <c>X</c>.</returns>
    public FloatComplexMatrix Solve(FloatComplexMatrix B)
    {
      if (!IsGood)
        throw new SingularMatrixException(
          "Attempted linear solve with invalid factorization");

      if (luFact_.Cols != B.Rows)
        throw new MismatchedSizeException("Linear solve",
          luFact_.Cols, B.Rows);

      // B is cloned because the solve overwrites its right-hand side in place with the solution.
      FloatComplexMatrix X = (FloatComplexMatrix)B.Clone();

      int info =
        MatrixKernel.MatrixDotNetBlas.SolveFromSymPDBandFact( 
          Rows, halfBandwidth_, B.Cols, 
          luFact_.DataBlock, luFact_.Rows,
          X.DataBlock, X.Rows );

      if (info < 0)
      {
        String msg = String.Format(
         "Ivalid parameter in call to {0}: {1}",
            "MatrixDotNetBlas.SolveFromSymPDBandFact", -info);
        throw new NMathException(msg);
      }
      return X;   
    }
    /// <summary>
    /// Solves <c>A*x = b</c> where <c>A</c> is the original matrix.
    /// </summary>
    /// <returns>the solution vector <c>x</c></returns>
    public FloatComplexVector Solve(FloatComplexVector b)
    {
      FloatComplexMatrix B = new FloatComplexMatrix(b);
      FloatComplexMatrix X = Solve(B);
      return X.Col(0);
    }

    /// <summary>
    /// Computes the inverse of the original matrix.
    /// </summary>
    /// <returns>the inverse of the original matrix.</returns>
    public FloatComplexMatrix Inverse()
    {
      if (!IsGood)
        throw new SingularMatrixException(
          "Attempted to invert with an invalid factorization.");

      FloatComplexMatrix I = new FloatComplexMatrix(Rows, Cols);
      // Solving against the identity gives the inverse one column at a time.
      I.Diagonal().Set(Slice.All, 1.0f);

      return Solve(I);
    }

    /// <summary>
    /// Computes the determinant of the factored matrix.
    /// </summary>
    public FloatComplex Determinant()
    {
      // An invalid factorization reports a determinant of 0 instead of throwing.
      if (!IsGood) return 0.0f;

      // Row HalfBandwidth of the factored band holds the Cholesky diagonal. The determinant is the
      // product of its squares, e.g. a diagonal of 2 and 3 gives 4*9 = 36.
      FloatComplexVector d = luFact_.Row(halfBandwidth_);
      FloatComplex det = 1.0f;
      for (int i = 0; i < d.Length; i++)
      {
        det *= d[i] * d[i];
      }

      return det;
    }

    /// <summary>
    /// Returns condition number of factored matrix if estimated.
    /// </summary>
    /// <remarks>
    /// This requires that the 1-norm of the original matrix A be estimated when
    /// the factorization is computed. If not, then ConditionNumber returns
    /// zero.
    /// </remarks>
    public float ConditionNumber()
    {
      if (!IsGood) return 0;

      float cond =
        MatrixKernel.MatrixDotNetBlas.CondNumberFromSymPDBandFact( 
          Cols, halfBandwidth_, 
          luFact_.DataBlock, luFact_.Rows, 
          oneNorm_ );

      // The kernel signals a bad argument with a negative result, and its magnitude is the
      // position of that argument.
      if (cond < 0)
      {
        String msg = String.Format(
          "Ivalid parameter in call to {0}: {1}",
            "MatrixDotNetBlas.CondNumberFromBandFact", -cond);
        throw new NMathException(msg);
      }

      return cond;
    }

    /// <summary>
    /// Peforms serialization of a <c>FloatHermitianPDBandFact</c> object.
    /// </summary>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      si.AddValue(LUFactName, luFact_);
      si.AddValue(HalfBandwidthName, halfBandwidth_);
      si.AddValue(InfoName, info_);
      si.AddValue(OneNormName, oneNorm_);
    }

    /// <summary>
    /// Creates a deep copy of this factorization.
    /// </summary>
    /// <returns>A copy of this factorization.</returns>
    public Object Clone()
    {
      FloatHermitianPDBandFact copy = new FloatHermitianPDBandFact();

      copy.luFact_ = (FloatComplexMatrix)luFact_.Clone();
      copy.halfBandwidth_ = halfBandwidth_;
      copy.oneNorm_ = oneNorm_;
      copy.info_ = info_;
      return copy;
    }

    #endregion Methods

    #region Implementation
    /// <summary>
    /// Factors the banded matrix.
    /// </summary>
    internal void Factor(FloatHermitianBandMatrix A,
      bool estimateCond)
    {
      if (A.Rows != A.Cols)
        throw new MatrixNotSquareException(
          "Factor banded Hermitian positive definite matrix.",
          A.Rows, A.Cols);

      // The 1-norm has to be taken from A before it is factored. An oneNorm_ of -1 marks that no
      // estimate was made.
      if (estimateCond)
        oneNorm_ = MatrixFunctions.OneNorm(A);
      else
        oneNorm_ = -1.0f;

      halfBandwidth_ = A.HalfBandwidth;

      // Create a temporary proxy for fortran
      luFact_ = new FloatComplexMatrix(A.HalfBandwidth+1,  A.Cols);
      Range r = new Range(0, 0);
      int i;
      int j = 0;
      for (i = A.HalfBandwidth; i >= 0; i--)
      {
        FloatComplexVector d = A.Diagonal(i);
        r.Set(A.Cols - d.Length, Position.End, 1);
        // Band storage for the factor routine puts diagonal i of A in row HalfBandwidth-i,
        // right-aligned so the entries line up with their columns. Row HalfBandwidth holds the
        // main diagonal.
        luFact_.Row(j)[r] = d;
        j++;
      }
      
      // A positive info_ means the matrix is not positive definite, and IsGood then turns false.
      // Zero means success.
      info_ = MatrixKernel.MatrixDotNetBlas.SymPDBandFact( A.Rows,
        halfBandwidth_, luFact_.DataBlock, luFact_.Rows );
    }
    #endregion Implementation

    #region Static data

    private static LicenseChecker license = new LicenseChecker();

    // Names used for serialization.
    private const String InfoName = "Info";
    private const String OneNormName = "OneNorm";
    private const String LUFactName = "LUFact";
    private const String HalfBandwidthName = "HalfBandwidth";
    #endregion Static data

    #region Instance data
    private FloatComplexMatrix luFact_;
    private int halfBandwidth_;
    private float oneNorm_;
    private int info_;
    #endregion Instance data
  }
}
