using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  //------------------------------------------------------------------------
  /// <summary>
  /// Single precision Hermitian, positive definite matrix factorization.
  /// </summary>
  /// <remarks>
  /// Note that class does not store a copy of the <see cref="FloatHermitianMatrix"/>; rather 
  /// it stores a Cholesky factorization of the matrix.
  /// 
  /// <p>
  /// The Hermitian, positive definite matrix factorization is computed using 
  /// the LAPACK routine <b>?PPTRF</b>. 
  /// </p>
  /// </remarks>
  [Serializable()]
  public class FloatHermitianPDFact : ICloneable, ISerializable
  {
    #region Constructors

    // used for cloning
    internal FloatHermitianPDFact()
    {}

    /// <summary>
    /// Performs the factorization.
    /// </summary>
    public FloatHermitianPDFact(FloatHermitianMatrix A)
    {
      Factor(A);
    }

    #endregion Constructors

    #region Serialization

    /// <summary>
    /// Constructs a <c>FloatHermitianPDFact</c> object from a 
    /// <c>SerializationInfo</c> and <c>StreamingContext</c>.
    /// </summary>
    public FloatHermitianPDFact( SerializationInfo si, StreamingContext ctx)
    {
      u_ = (FloatHermitianMatrix) si.GetValue(UName, typeof(FloatHermitianMatrix)); 
      info_ = (int) si.GetValue(InfoName, typeof(int));
      oneNorm_ = (float) si.GetValue(OneNormName, typeof(float));
    }

    #endregion Serialization

    #region Properties

    /// <summary>
    /// Number of rows in the Cholesky matrix factorization.
    /// </summary>
    public int Rows
    {
      get { return u_.Rows; }
    }

    /// <summary>
    /// Number of columns in the Cholesky matrix factorization.
    /// </summary>
    public int Cols
    {
      get { return u_.Cols; }
    }

    /// <summary>
    /// Returns true if the <c>FloatHermitianMatrix</c> is positive definite and the 
    /// factorization was successful.
    /// </summary>
    public bool IsPositiveDefinite
    {
      get { return info_ > 0 ? false : true; }
    }

    /// <summary>
    /// Returns true if the factorization was successful (<c>IsPositiveDefinite</c>
    /// is true).
    /// </summary>
    public bool IsGood
    {
      get { return IsPositiveDefinite; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Peforms serialization of a <c>FloatHermitianPDFact</c> object.
    /// </summary>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      si.AddValue(UName, u_);
      si.AddValue(InfoName, info_);
      si.AddValue(OneNormName, oneNorm_);
    }

    /// <summary>
    /// Factors the <c>FloatHermitianMatrix</c>.
    /// </summary>
    /// <param name="A">the Hermitian, positive definite matrix</param>
    public void Factor(FloatHermitianMatrix A)
    {
      Factor(A, true);
    }

    /// <summary>
    /// Solves <c>A*X = B</c>, where <c>A</c> is the original 
    /// <c>FloatHermitianMatrix</c>.
    /// </summary>
    /// <returns>the solution matrix <c>X</c>.</returns>
    public FloatComplexMatrix Solve(FloatComplexMatrix B)
    {
      if (!IsGood)
        throw new SingularMatrixException(
          "Attempted linear solve with an invalid factorization.");

      if (u_.Rows != B.Rows)
        throw new MismatchedSizeException("Linear solve",
          u_.Rows, B.Rows);

      // X starts as a copy of B, and the solve replaces it in place with the solution.
      FloatComplexMatrix X = (FloatComplexMatrix)B.Clone();

      int info =
        MatrixKernel.MatrixDotNetBlas.SolveSymPDFromFact( 
          u_.Rows, B.Cols, 
          u_.DataVector.DataBlock,
          X.DataBlock, X.Rows );

      if (info < 0)
      {
        String msg = String.Format(
          "Ivalid parameter in call to {0}: {1}",
            "MatrixDotNetBlas.SolveSymPDTriDiagFromFact", -info);
        throw new NMathException(msg);
      }

      return X;   
    }

    /// <summary>
    /// Solves <c>A*x = b</c> where <c>A</c> is the original 
    /// <c>FloatHermitianMatrix</c>.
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
    public FloatHermitianMatrix Inverse()
    {
      if (!IsGood)
        throw new SingularMatrixException(
          "Attempted to invert an invalid factorization.");      

      // The inverse is built in place over a copy, so u_ stays factored for later solves.
      FloatHermitianMatrix Ainv = (FloatHermitianMatrix)u_.Clone();

      int info = MatrixKernel.MatrixDotNetBlas.InverseFromSymPDFact( 
                                    Ainv.Order, Ainv.DataVector.DataBlock );

      // A positive info here means a zero diagonal in the factor.
      if (info > 0)
        throw new SingularMatrixException(
          "Attempted to invert a singular matrix.");
      else if (info < 0)
      {
        String msg = String.Format(
          "Ivalid parameter in call to {0}: {1}",
          "MatrixDotNetBlas.InverseFromSymPDFact", -info);
        throw new NMathException(msg);
      }
      return Ainv;
    }

    /// <summary>
    /// Computes the determinant of the original matrix.
    /// </summary>
    public FloatComplex Determinant()
    {
      if (!IsGood) return 0.0f;

      FloatComplex det = 1.0f;
      for (int i = 0; i < u_.Order; i++)
        det *= u_[i, i] * u_[i, i];

      return det;
    }

    /// <summary>
    /// Returns condition number of factored matrix if estimated.
    /// </summary>
    /// <remarks>
    /// This requires that the 1-norm of the original matrix A be estimated when
    /// the factorization is computed. If not, then ConditionNumber returns zero.
    /// </remarks>
    public float ConditionNumber()
    {      
      // An invalid factorization returns 0 instead of throwing.
      if (!IsGood) return 0;

      float retVal = 
        MatrixKernel.MatrixDotNetBlas.CondNumberFromSymPDFact( 
          u_.Order, u_.DataVector.DataBlock, oneNorm_);

      if ( retVal < 0 ) {
        String msg = String.Format(
          "Ivalid parameter in call to {0}: {1}",
          "MatrixDotNetBlas.CondNumberFromSymPDFact", -retVal);
        throw new NMathException(msg);
      }

      return retVal;
    }

    /// <summary>
    /// Creates a deep copy of this object.
    /// </summary>
    /// <returns>A copy of this factorization.</returns>
    public Object Clone()
    {
      FloatHermitianPDFact ftr = new FloatHermitianPDFact();
      ftr.u_ = (FloatHermitianMatrix)u_.Clone();
      ftr.oneNorm_ = oneNorm_;
      ftr.info_ = info_;
      return ftr;
    }

    #endregion Methods

    #region Implementation

    /// <summary>
    /// Factors this <c>FloatHermitianMatrix</c>.
    /// </summary>
    internal void Factor(FloatHermitianMatrix A, bool estimateCond)
    {
      if (estimateCond)
      // one norm of unfactored matrix
        oneNorm_ = MatrixFunctions.OneNorm(A);
      else
        oneNorm_ = -1.0F;

      // The factor routine overwrites its input, so it works on a clone and the caller's matrix is
      // left unchanged.
      u_ = (FloatHermitianMatrix)A.Clone();

      // The factor overwrites the packed upper triangle of u_.
      info_ = MatrixKernel.MatrixDotNetBlas.SymPDFact( u_.Order,
                u_.DataVector.DataBlock );           
    }

    #endregion Implementation

    #region Static data

    private static LicenseChecker license = new LicenseChecker();

    // Names used for serialization.
    private const String InfoName = "Info";
    private const String OneNormName = "OneNorm";
    private const String UName = "U";
    #endregion Static data

    #region Instance data
    private FloatHermitianMatrix u_;
    private float oneNorm_;
    private int info_;
    #endregion Instance data
  }
}
