using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Factorization of a symmetric positive definite tridiagonal matrix.
    /// </summary>
    [Serializable()]
    public class DoubleSymPDTriDiagFact : ICloneable, ISerializable
    {    
        #region Constructors
        internal DoubleSymPDTriDiagFact()
        {
        }

        /// <summary>
        /// Computes the factorization of a tridiagonal symmetric positive definite matrix .
        /// </summary>
        /// <param name="A">A</param>
        public DoubleSymPDTriDiagFact(DoubleTriDiagMatrix A)
        {
            // Factoring with estimateCond set stores the one-norm of A, which ConditionNumber
            // needs later.
            Factor(A);
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public DoubleSymPDTriDiagFact(SerializationInfo si,
          StreamingContext ctx)
        {
          // The names must match those written in GetObjectData, or deserialization fails to find
          // the values.
          d_ = (DoubleVector)si.GetValue(DiagonalName, typeof(DoubleVector));
          e_ = (DoubleVector)si.GetValue(LowerDiagonalName, typeof(DoubleVector));
          info_ = (int)si.GetValue(InfoName, typeof(int));
          oneNorm_ = (double)si.GetValue(OneNormName, typeof(double));
        }
        #endregion
        
        #region Properties

        public int Rows { get { return d_.Length; } }
        public int Cols { get { return d_.Length; } }
        /// <summary>
        /// info_ greater than zero means the kernel found a leading minor that is not positive
        /// definite. Zero and negative codes both count as positive definite here.
        /// </summary>
        public bool IsPositiveDefinite { get { return info_ > 0 ? false : true; } }

        /// <summary>
        /// Returns true if the factored matrix is positive definite.
        /// </summary>
        public bool IsGood { get { return IsPositiveDefinite; } }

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
        /// <i>AX = B</i>, where <i>A</i> is a symmetric positive definite tridiagonal 
        /// square matrix.
        /// </summary>
        /// <param name="B">a right hand side matrix (i.e. <i>B</i>).</param>
        /// <returns>the solution matrix, <i>X</i>.</returns>
        public DoubleMatrix Solve(DoubleMatrix B)
        {
          // Solving with a failed factorization would divide by non-positive pivots, so it is
          // refused before touching the kernel.
          if (!IsGood)
            throw new SingularMatrixException("Attempted linear solve with an invalid factorization.");
          if (d_.Length != B.Rows)
            throw new MismatchedSizeException("Linear solve", d_.Length, B.Rows);
        
          // The kernel overwrites its right-hand side with the solution. Copying B keeps the
          // caller's matrix unchanged.
          DoubleMatrix X = (DoubleMatrix)B.Clone();

          DoubleDataBlock d = d_.DataBlock;
          DoubleDataBlock e = e_.DataBlock;
          DoubleDataBlock x = X.DataBlock;
          int rowsB = X.Rows;
          int rowsA = d_.Length;

          // rowsB is passed as the leading dimension of the column-major block of X. A negative
          // return is minus the position of the rejected argument.
          int retCode =
            MatrixDotNetBlas.SolveSymPDTriDiagFromFact(rowsA, B.Cols, d, e, x, rowsB);
          if (retCode < 0) 
          {
            string s = "Ivalid parameter in call to MatrixDotNetBlas.SolveSymPDTriDiagFromFact: " +
              (-retCode);
            throw new NMathException(s);
          }       
          return X;
        }

        /// <summary>
        /// Returns the solution, <b>x</b>, to the linear system of equations 
        /// <i>Ax = b</i>.
        /// </summary>
        /// <param name="b"> a right hand side vector (i.e. <b>b</b>).</param>
        /// <returns>the solution vector, <b>x</b>.</returns>
        public DoubleVector Solve(DoubleVector b)
        {
          // The vector becomes a one-column matrix so there is a single solve path. Column 0 of
          // the result is the solution.
          DoubleMatrix B = new DoubleMatrix(b);
          DoubleMatrix X = Solve(B);

          return X.Col(0);
        }

        #endregion

        #region All other methods

            /// <summary>
        /// Returns the inverse of the matrix <i>A</i>.
        /// </summary>
        /// <returns>The inverse of the matrix <i>A</i></returns>
        public DoubleMatrix Inverse()
        {

          if (!IsGood)
            throw new SingularMatrixException("Attempted to invert an invalid factorization.");

          // Solving against the identity gives A inverse column by column. The size is n by n
          // because Rows and Cols both come from the diagonal length.
          DoubleMatrix I = new DoubleMatrix(Rows, Cols);
            
          // create the indentity matrix
          I.Diagonal().Set(Slice.All, 1.0);

          return Solve(I);
        }

        /// <summary>
        /// Returns the determinant of the matrix <i>A</i>.
        /// </summary>
        /// <returns>The determinant of <i>A</i>.</returns>
        public double Determinant()
        {
          // A matrix that failed the positive definite test reports a determinant of zero rather
          // than throwing.
          if (!IsGood)
            return 0.0;

          // After factoring, d_ holds the diagonal factor of A = L*D*L', so det(A) is the product
          // of its entries. For example, d = (2, 3, 4) gives 24.
          return NMathFunctions.Product(d_);
        }

        /// <summary>
        /// Returns a reciprocal condition number estimate for a SymPD triDiag matrix.
        /// </summary>
        public double ConditionNumber()
        {
          // Zero is returned as the reciprocal condition estimate for a matrix that is not
          // positive definite.
          if (!IsGood)
            return 0.0;

          DoubleDataBlock d = d_.DataBlock;
          DoubleDataBlock e = e_.DataBlock;
          int rowsA = d_.Length;
          // This is the norm of the original A, saved before d_ and e_ were overwritten. The
          // factors alone cannot recover it.
          double oneNorm = oneNorm_;

          double rcond = 
            MatrixDotNetBlas.CondNumberFromSymPDTriDiagFact(rowsA, d, e, oneNorm);
          // A negative result encodes minus the position of a rejected argument, not a condition
          // estimate.
          if (rcond < 0) 
          {
            string s = "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromSymPDTriDiagFact: " +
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
          si.AddValue(LowerDiagonalName, e_);
          si.AddValue(InfoName, info_);
          si.AddValue(OneNormName, oneNorm_);
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
          // The fields are cloned so the copy never shares factor storage with this instance.
          DoubleSymPDTriDiagFact clone = new DoubleSymPDTriDiagFact();
          clone.d_ = (DoubleVector)d_.Clone();
          clone.e_ = (DoubleVector)e_.Clone();
          clone.oneNorm_ = oneNorm_;
          clone.info_ = info_;

          return clone;
        }

        #endregion

        #region Implementation

        private const string InfoName = "Info";
        private const string OneNormName = "OneNorm";
        private const string DiagonalName = "Diagonal";
        private const string LowerDiagonalName = "LowerDiagonal";

        private DoubleVector d_;
        private DoubleVector e_;
        private double oneNorm_;
        private int info_;

        private static LicenseChecker license = new LicenseChecker();

        /// <summary>
        /// A is never modified: the kernel works on clones of its diagonals, which then hold the
        /// factors.
        /// </summary>
        internal void Factor(DoubleTriDiagMatrix A, bool estimateCond)
        {
          if (A.Rows != A.Cols)
            throw new MatrixNotSquareException("Factor tridiagonal matrix.", 
              A.Rows, A.Cols);

          // -1 marks a norm that was not computed.
          oneNorm_ = -1.0;
          if (estimateCond)
            oneNorm_ = MatrixFunctions.OneNorm(A);

          // compute the symmetric positive definite triDiag factorization
          d_ = (DoubleVector)A.Diagonal().Clone();
          // Only the subdiagonal is kept, because the matrix is assumed symmetric. The
          // superdiagonal of A is never read.
          e_ = (DoubleVector)A.Diagonal(-1).Clone();

          // The kernel overwrites d_ and e_ with the factors. A positive info_ is the order of the
          // first minor that is not positive definite.
          info_ = MatrixDotNetBlas.SymPDTriDiagFact(A.Rows, d_.DataBlock, e_.DataBlock);
        }

        #endregion
    }
}
