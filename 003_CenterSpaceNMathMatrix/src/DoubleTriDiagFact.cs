using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Matrix
{

  /// <summary>
  /// LU factorization of a general tridiagonal matrix with partial pivoting. It solves systems and
  /// gives the inverse, determinant and condition estimates.
  /// </summary>
  [Serializable()]
  public class DoubleTriDiagFact : ICloneable, ISerializable
  {
    
    #region Constructors
    internal DoubleTriDiagFact()
    {
    }

    /// <summary>
    /// Factors A at once and stores both the one-norm and the infinity norm for condition
    /// estimates.
    /// </summary>
    public DoubleTriDiagFact(DoubleTriDiagMatrix A)
    {
      Factor(A);
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    public DoubleTriDiagFact(SerializationInfo si,
      StreamingContext ctx)
    {
      // The names must match those written in GetObjectData.
      d_   = (DoubleVector)si.GetValue(DiagonalName, typeof(DoubleVector));
      dl_  = (DoubleVector)si.GetValue(LowerDiagonalName, typeof(DoubleVector));
      du_  = (DoubleVector)si.GetValue(FirstUpperDiagonalName, typeof(DoubleVector));
      du2_ = (DoubleVector)si.GetValue(SecondUpperDiagonalName, typeof(DoubleVector));
      ipvt_ = (int[])si.GetValue(PivotsName, typeof(int[]));
      info_ = (int)si.GetValue(InfoName, typeof(int));
      oneNorm_ = (double)si.GetValue(OneNormName, typeof(double));
      infNorm_ = (double)si.GetValue(InfNormName, typeof(double));
    }
    #endregion

    #region Properties

    public int Rows { get { return d_.Length; } }
    public int Cols { get { return d_.Length; } }
    /// <summary>
    /// A positive info_ means an exactly zero pivot was found. Solve and Inverse then throw, while
    /// Determinant and ConditionNumber return 0.
    /// </summary>
    public bool IsSingular { get { return info_ > 0 ? true : false; } }

    /// <summary>
    /// Returns true if the factored matrix is not singular.
    /// </summary>
    public bool IsGood { get { return !IsSingular; } }

    #endregion

    #region Public Methods

    /// <summary>
    /// Factors a Double tridiagonal matrix.    
    /// </summary>
    public void Factor(DoubleTriDiagMatrix A)
    {
      Factor(A, true);
    }

    #region Solve linear systems

    /// <summary>
    /// Returns the solution, <b>x</b>, to the linear system of equations 
    /// <i>AX = B</i>, where <i>A</i> is a square matrix stored in this object.
    /// </summary>
    /// <param name="B">a right hand side matrix (i.e. <i>B</i>).</param>
    /// <returns>the solution matrix, <i>X</i>.</returns>
    public DoubleMatrix Solve(DoubleMatrix B)
    {
      if (IsSingular)
        throw new SingularMatrixException("Attempted linear solve with singular matrix.");
      if (d_.Length != B.Rows)
        throw new MismatchedSizeException("Linear solve", d_.Length, B.Rows);
        
      // The kernel overwrites the right-hand side with the solution, so it works on a copy of B.
      DoubleMatrix X = (DoubleMatrix)B.Clone();

      DoubleDataBlock dl  = dl_.DataBlock;
      DoubleDataBlock d   = d_.DataBlock;
      DoubleDataBlock du  = du_.DataBlock;
      DoubleDataBlock du2 = du2_.DataBlock;
      int rowsA = d_.Length;
      int[] ipvt = ipvt_;
      DoubleDataBlock x = X.DataBlock;
      int rowsB = X.Rows;

      // All four factor arrays and the pivots from Factor must be passed together. A negative
      // return is minus the position of the rejected argument.
      int retCode = 
        MatrixDotNetBlas.SolveTriDiagFromLUFact(rowsA, B.Cols, dl, d, du, du2,
          ipvt, x, rowsB);
      if (retCode < 0) 
      {
        string s = "Ivalid parameter in call to MatrixDotNetBlas.SolveTriDiagFromLUFact: " +
          (-retCode);
        throw new NMathException(s);
      }       
      return X;
    }

    /// <summary>
    /// Returns the solution, <b>x</b>, to the linear system of equations 
    /// <i>Ax = b</i>, where <i>A</i> is a square matrix stored in this object.
    /// </summary>
    /// <param name="b"> a right hand side vector (i.e. <b>b</b>).</param>
    /// <returns>the solution vector, <b>x</b>.</returns>
    public DoubleVector Solve(DoubleVector b)
    {
      // The vector is wrapped as a one-column matrix, and column 0 of the result is x.
      DoubleMatrix B = new DoubleMatrix(b);
      DoubleMatrix X = Solve(B);

      return X.Col(0);
    }

    #endregion

    #region All other methods

    	    /// <summary>
    /// Returns the inverse of the stored matrix <i>A</i>.
    /// </summary>
    /// <returns>The inverse matrix of the stored matrix <i>A</i></returns>
    public DoubleMatrix Inverse()
    {
      if (IsSingular)
        throw new SingularMatrixException("Attempted to invert a singular matrix.");

      // The identity is solved column by column to give the inverse.
      DoubleMatrix X = new DoubleMatrix(Rows, Cols);
            
      // create the indentity matrix
      X.Diagonal().Set(Slice.All, 1.0);

      return Solve(X);
    }

    /// <summary>
    /// Returns the determinant of the stored matrix <i>A</i>.
    /// </summary>
    /// <returns>The determinant of <i>A</i>.</returns>
    public double Determinant()
    {
      if (IsSingular)
        return 0.0;

      // compute sign of permutation
      int sign = 1;
      int[] ipvt = ipvt_;
      for (int i = 0; i < ipvt.Length; i++)
        if (i != ipvt[i]) 
          sign = -sign;

      // The determinant of U is the product of its diagonal, which d_ holds after factoring.
      return sign * NMathFunctions.Product(d_);
    }

    /// <summary>
    /// Returns a reciprocal condition number estimate for a LU triDiag matrix.
    /// </summary>
    public double ConditionNumber()
    {
      return ConditionNumber(NormType.OneNorm);
    }

    /// <summary>
    /// Returns a reciprocal condition number estimate for a LU triDiag matrix.
    /// </summary>
    public double ConditionNumber(NormType norm)
    {
      if (IsSingular)
        return 0.0;

      char normType;
      double matrixNorm;
      // Only the one-norm and the infinity norm are saved at factor time. Any other norm type is
      // rejected.
      switch (norm)
      {
        case NormType.OneNorm:
          matrixNorm = oneNorm_;
          // The norm letter is passed to the kernel as a single byte.
          normType = '1';
          break;

        case NormType.InfinityNorm:
          matrixNorm = infNorm_;
          normType = 'I';
          break;

        default:
          throw new InvalidArgumentException("Invalid norm type in DoubleTriDiagFact::ConditionNumber.");
      }

      DoubleDataBlock dl  = dl_.DataBlock;
      DoubleDataBlock d   = d_.DataBlock;
      DoubleDataBlock du  = du_.DataBlock;
      DoubleDataBlock du2 = du2_.DataBlock;
      int rowsA = d_.Length;
      int[] ipvt = ipvt_;

      double rcond = 
        MatrixDotNetBlas.CondNumberFromTriDiagLU((sbyte)normType, rowsA, dl, d, du, du2,
        ipvt, matrixNorm);
      // A negative result encodes a rejected argument, not a condition estimate.
      if (rcond < 0) 
      {
        string s = "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromTriDiagLU: " +
          (-rcond);
        throw new NMathException(s);
      }
      return rcond;
    }
    #endregion

    #endregion

    #region ISerializable Members

    /// <summary>
    /// Keep these names in step with the deserialization constructor.
    /// </summary>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
        si.AddValue(DiagonalName, d_);
        si.AddValue(LowerDiagonalName, dl_);
        si.AddValue(FirstUpperDiagonalName, du_);
        si.AddValue(SecondUpperDiagonalName, du2_);
        si.AddValue(PivotsName, ipvt_);
        si.AddValue(InfoName, info_);
        si.AddValue(OneNormName, oneNorm_);
        si.AddValue(InfNormName, infNorm_);
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      DoubleTriDiagFact clone = new DoubleTriDiagFact();
      clone.d_ = (DoubleVector)d_.Clone();
      clone.dl_ = (DoubleVector)dl_.Clone();
      clone.du_ = (DoubleVector)du_.Clone();
      clone.du2_ = (DoubleVector)du2_.Clone();
      // The pivots are copied element by element so the clone does not share the array.
      clone.ipvt_ = new int[ipvt_.Length];
      Array.Copy(ipvt_, 0, clone.ipvt_, 0, ipvt_.Length);
      clone.oneNorm_ = oneNorm_;
      clone.infNorm_ = infNorm_;
      clone.info_ = info_;

      return clone;
    }

    #endregion

    #region Implementation

    private const string PivotsName = "Pivots";
    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string InfNormName = "InfNorm";
    private const string DiagonalName = "Diagonal";
    private const string LowerDiagonalName = "LowerDiagonal";
    private const string FirstUpperDiagonalName = "FirstUpperDiagonal";
    private const string SecondUpperDiagonalName = "SecondUpperDiagonal";
    
    #region Member data

    private DoubleVector d_;
    private DoubleVector dl_;
    private DoubleVector du_;
    private DoubleVector du2_;
    private double oneNorm_;
    private double infNorm_;
    private int info_;
    private int[] ipvt_;

    private static LicenseChecker license = new LicenseChecker();
    #endregion

    
    #region Private Methods

    internal void Factor(DoubleTriDiagMatrix A, bool estimateCond)
    {
      if (A.Rows != A.Cols)
        throw new MatrixNotSquareException("Factor tridiagonal matrix.", 
          A.Rows, A.Cols);

      // save the norm of the matrix for condition estimation
      if (estimateCond)
      {
        oneNorm_ = MatrixFunctions.OneNorm(A);
        infNorm_ = MatrixFunctions.InfinityNorm(A);
      }
      else
      {
        // -1 marks norms that were not computed.
        oneNorm_ = -1.0;
        infNorm_ = -1.0;
      }


      // compute the LU factorization
      dl_ = (DoubleVector)A.Diagonal(-1).Clone();
      d_ =  (DoubleVector)A.Diagonal().Clone();
      du_ = (DoubleVector)A.Diagonal(1).Clone();
      // Diagonal(2) of a tridiagonal matrix is a fresh zero vector of length n-2. The kernel fills
      // it with the second superdiagonal of U created by pivoting.
      du2_= (DoubleVector)A.Diagonal(2).Clone();
      ipvt_ = new int[A.Rows];

      // dl_, d_ and du_ are clones of A's diagonals, so A stays unchanged while the kernel
      // overwrites them with the L and U factors.
      info_ = MatrixDotNetBlas.TriDiagLUFact(A.Rows, dl_.DataBlock, d_.DataBlock,
        du_.DataBlock, du2_.DataBlock, ipvt_);
    }
    #endregion
    #endregion
  }
}
