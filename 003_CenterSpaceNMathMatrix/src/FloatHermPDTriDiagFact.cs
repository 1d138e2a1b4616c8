using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  //------------------------------------------------------------------------
  /// <summary>
  /// Single Precision Hermitian, positive definite, tridiagonal matrix 
  /// factorization.
  /// </summary>
  /// <remarks>
  /// Note that class does not store a copy of the <see cref="FloatComplexTriDiagMatrix"/>; rather 
  /// it stores a Cholesky factorization of the matrix.
  ///
  /// <p>
  /// The Hermitian, positive definite, tridiagonal matrix factorization is 
  /// computed using the LAPACK routine <b>?PTTRF</b>. 
  /// </p>
  /// </remarks>
  [Serializable()]
  public class FloatHermPDTriDiagFact : ICloneable, ISerializable
  {
    #region Constructors
    // used for cloning
    internal FloatHermPDTriDiagFact()
    {}

    /// <summary>
    /// Performs the factorization.
    /// </summary>
    public FloatHermPDTriDiagFact(FloatComplexTriDiagMatrix A)
    {
      Factor(A);
    }

    #endregion Constructors

    #region Serialization

    /// <summary>
    /// Constructs a <c>FloatHermPDTriDiagFact</c> object from a 
    /// <c>SerializationInfo</c> and <c>StreamingContext</c>.
    /// </summary>
    public FloatHermPDTriDiagFact(SerializationInfo si, StreamingContext ctx)
    {
      d_ = (FloatVector) si.GetValue(DiagonalName, typeof(FloatVector));
      e_ = (FloatComplexVector) si.GetValue(LowerDiagonalName, typeof(FloatComplexVector));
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
      get 
      { 
        return d_.Length; 
      }
    }

    /// <summary>
    /// Number of columns in the Cholesky matrix factorization.
    /// </summary>
    public int Cols
    {
      get 
      { 
        return d_.Length; 
      }
    }

    /// <summary>
    /// Returns <c>true</c> if the <c>FloatComplexTriDiagMatrix</c> is positive
    /// definite and the factorization was successful.
    /// </summary>
    public bool IsPositiveDefinite
    {
      get { return info_ > 0 ? false : true; }
    }

    /// <summary>
    /// Returns <c>true</c> if the factorization was successful 
    /// (<c>IsPositiveDefinite</c> is true).
    /// </summary>
    public bool IsGood
    {
      get { return IsPositiveDefinite; }
    }

    #endregion Properties
    
    #region Methods

    /// <summary>
    /// Factors the tridiagonal matrix.
    /// </summary>
    public void Factor(FloatComplexTriDiagMatrix A)
    {
      Factor(A, true);
    }

    /// <summary>
    /// Solves <c>A*X = B</c>, where <c>A</c> is the original 
    /// <c>FloatComplexTriDiagMatrix</c>.
    /// </summary>
    /// <returns>the solution matrix <c>X</c>.</returns>
    public FloatComplexMatrix Solve(FloatComplexMatrix B)
    {
      if (!IsGood)
        throw new SingularMatrixException(
          "Attempted linear solve with an invalid factorization.");

      if (d_.Length != B.Rows)
        throw new MismatchedSizeException("Linear solve",
          d_.Length, B.Rows);

      // The solve overwrites X in place, so B is cloned first and left unchanged.
      FloatComplexMatrix X = (FloatComplexMatrix)B.Clone();

      int info =
        MatrixKernel.MatrixDotNetBlas.SolveSymPDTriDiagFromFact( 
          d_.Length, B.Cols, 
          d_.DataBlock, e_.DataBlock, 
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
    /// <c>FloatComplexTriDiagMatrix</c>.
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
          "Attempted to invert an invalid factorization.");      

      FloatComplexMatrix I = new FloatComplexMatrix(Rows, Cols);
      // Solving against the identity yields the dense inverse.
      I.Diagonal().Set(Slice.All, 1.0f);

      return Solve(I);
    }

    /// <summary>
    /// Computes the determinant of the original matrix.
    /// </summary>
    public FloatComplex Determinant()
    {
      if (!IsGood) return 0.0f;

      // The unit-diagonal factors have determinant 1, so det(A) is the product of D's diagonal,
      // e.g. D = (2, 3) gives 6.
      return new FloatComplex(NMathFunctions.Product(d_));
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
      if (!IsGood) return 0;

      float cond = 
        MatrixKernel.MatrixDotNetBlas.CondNumberFromSymPDTriDiagFact( 
          d_.Length, d_.DataBlock, e_.DataBlock, 
          oneNorm_ );

      // A negative result is the kernel's way of reporting an invalid argument.
      if (cond < 0)
      {
        String msg = String.Format(
          "Ivalid parameter in call to {0}: {1}",
            "MatrixDotNetBlas.CondNumberFromSymPDTriDiagFact", -cond);
        throw new NMathException(msg);
      }

      return cond;
    }

    /// <summary>
    /// Returns serialization info.
    /// </summary>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      si.AddValue(DiagonalName, d_);
      si.AddValue(LowerDiagonalName, e_);
      si.AddValue(InfoName, info_);
      si.AddValue(OneNormName, oneNorm_);
    }

    /// <summary>
    /// Creates a deep copy of the factorization.
    /// </summary>
    /// <returns>A deep copy of the factorization.</returns>
    public Object Clone()
    {
      FloatHermPDTriDiagFact copy = new FloatHermPDTriDiagFact();

      copy.d_ = (FloatVector) d_.Clone();
      copy.e_ = (FloatComplexVector) e_.Clone();
      copy.oneNorm_ = oneNorm_;
      copy.info_ = info_;
      return copy;
    }

    #endregion Methods

    #region Implementation    
    /// <summary>
    /// Factors the tridiagonal matrix and estimates the condition number.
    /// </summary>
    internal void Factor(FloatComplexTriDiagMatrix A, 
                         bool estimateCond)
    {
      if (A.Rows != A.Cols)
        throw new MatrixNotSquareException(
          "Factor tridiagonal matrix.",
          A.Rows, A.Cols);

      if (estimateCond)
      // one norm of unfactored matrix
        oneNorm_ = MatrixFunctions.OneNorm(A);
      else
        oneNorm_ = -1.0f;
      
      // Create temporary proxies for fortran  
      d_ = CenterSpace.NMath.Core.NMathFunctions.Real(A.Diagonal());
      // The subdiagonal is cloned because the factor routine overwrites it.
      e_ = (FloatComplexVector) A.Diagonal(-1).Clone();
      
      // After factoring, d_ holds the diagonal of D and e_ holds the subdiagonal multipliers.
      info_ = MatrixKernel.MatrixDotNetBlas.SymPDTriDiagFact( A.Rows,
        d_.DataBlock, e_.DataBlock );    
    }
    #endregion Implementation
    #region Static data

    private static LicenseChecker license = new LicenseChecker();

    // Names used for serialization.
    private const String InfoName = "Info";
    private const String OneNormName = "OneNorm";
    private const String DiagonalName = "Diagonal";
    private const String LowerDiagonalName = "LowerDiagonal";
    #endregion Static data

    #region Instance data
    private FloatVector d_;
    private FloatComplexVector e_;
    private float oneNorm_;
    private int info_;
    #endregion Instance data
  }
}
