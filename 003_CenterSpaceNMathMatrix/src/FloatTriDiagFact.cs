namespace CenterSpace.NMath.Matrix
{
  #region Using Directives

    using System;
    using System.Runtime.Serialization;

    using CenterSpace.NMath.Core;

  #endregion

  /// <summary>
  /// Factorization of a tridiagonal matrix.
  /// </summary>
  /// 
  /// <remarks>
  /// <para>
  /// This class represents an immutable type.  This means that none of the
  /// public methods modify the value of the instance.
  /// </para>
  /// 
  /// <para>
  /// This class uses the LAPACK FORTRAN routines
  /// <c>*gttrf</c>, <c>*gttsr</c>, and <c>*gtcon</c>, 
  /// for factoring, solving, and diagnosing tridiagonal
  /// systems, where <c>*</c> is <c>S</c> for <see cref="FloatTriDiagFact"/>.
  /// </para>
  /// 
  /// <para>
  /// To factor a <see cref="FloatTriDiagMatrix"/> object <c>A</c>, construct a 
  /// <c>TriDiag</c> object by passing <c>A</c> to the constructor. Then make
  /// repeated calls to the efficient <see cref="Solve(FloatMatrix)"/> and
  /// <see cref="Solve(FloatVector)"/> methods with various right hand sides.
  /// The condition number function <see cref="ConditionNumber()"/> is also
  /// available.
  /// </para>
  /// 
  /// <para>
  /// Instances of this class may be serialized.  This allows them to be
  /// efficiently persisted to disk or network, etc.
  /// </para>
  /// 
  /// <para>The <c>XXX_TriDig</c> classes perform the involved parts of the 
  /// calculation via blocked algorithms resulting in more efficient use of 
  /// memory hierarchies. They do this via calls to BLAS primitives, typically 
  /// through an architecture tuned BLAS package.  For example, relatively
  /// small matrices we recommend linking with the C# wrapper library 
  /// (<b>BLAS*Cs.dll</b>) for <A
  /// HREF="http://www.tacc.utexas.edu/resources/software/#blas">GOTOBLAS</A>.  For very
  /// large matrices, we recommend using vendor tuned BLAS, such as the Intel
  /// Math Kernel Library or AMD Core Math Library.  The fact functions have
  /// fine grained parallelism, and, therefore, it is recommended that these
  /// BLAS libraries be run in single-threaded mode.
  /// </para>
  /// </remarks>
  /// 
  [Serializable]
  public class FloatTriDiagFact : ICloneable, ISerializable
  {

  #region Constructors

    internal FloatTriDiagFact() {} 

    #region Public

    /// <summary>
    /// Factories a tridiagonal matrix.  
    /// </summary>
    /// <param name="A">A tridiagonal matrix.</param>
    /// 
    /// <include file='vmsg.xml' path='vmsg/DoubleConstructors/ClassInstanciated/*' />
    /// 
    /// <exception cref="MatrixNotSquareException">
    /// Thrown if tridiagonal matrix is not square.
    /// </exception>
    public FloatTriDiagFact( FloatTriDiagMatrix A )
    {
      // Factoring happens at construction, so Rows, Solve and the other members expect the four
      // diagonals and the pivots to be set; the internal parameterless constructor leaves them
      // null and is only followed by field assignment in Clone.
      Factor( A );
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    /// 
    /// <param name="si">Serialization information.</param>
    /// <param name="ctx">Streaming context.</param>
    ///   
    /// <remarks>
    /// <para>
    /// Recall that you must explicitly expose the constructor to the caller by
    /// leaving it public so it will be available to accept control once the
    /// system has located the type, loaded it, created an instance, and
    /// supplies the callback identifier.
    /// </para>
    /// </remarks>
    public  FloatTriDiagFact( SerializationInfo si, StreamingContext ctx )
    {
      // Fields are read back under the same names GetObjectData writes, so renaming any of the
      // name constants breaks reading data that was already serialized.
      d_   = (FloatVector)si.GetValue(DiagonalName, 
                typeof(FloatVector));
      dl_  = (FloatVector)si.GetValue(LowerDiagonalName,
                typeof(FloatVector));
      du_  = (FloatVector)si.GetValue(FirstUpperDiagonalName,
                typeof(FloatVector));
      du2_ = (FloatVector)si.GetValue(SecondUpperDiagonalName,
                typeof(FloatVector));
      ipvt_ = (int[])si.GetValue(PivotsName,
                typeof(int[]));
      info_ = (int)si.GetValue(InfoName,
                typeof(int));
      oneNorm_ = (float)si.GetValue(OneNormName,
                typeof(float));
      infNorm_ = (float)si.GetValue(InfNormName, 
                typeof(float));
    }

    #endregion

  #endregion

  #region Public Properties

    /// <summary>
    /// Returns the number of rows in the factorization.
    /// </summary>
    public int Rows
    {
      // The factored main diagonal d_ has one entry per row, and Factor rejects non-square input,
      // so Rows and Cols both come from its length.
      get { return d_.Length; }
    }

    /// <summary>
    /// Returns the number of columns in the factorization.
    /// </summary> 
    public int Cols
    {
      get { return d_.Length; }
    }

    /// <summary>
    /// Returns true if the tridiagonal matrix is singular.
    /// </summary> 
    public bool IsSingular
    {
      // A positive info_ is the status that TriDiagLUFact returns from the factorization; Solve,
      // Inverse, Determinant and ConditionNumber all test it first.
      get { return info_ > 0; }
    }

    /// <summary>
    /// Returns true if the tridiagonal matrix is non-singular. 
    /// </summary> 
    public bool IsGood
    {
      get { return !IsSingular; }
    }

    #endregion

  #region Public Methods

    /// <summary>
    /// Factor a tridiagonal matrix.
    /// </summary>
    /// <param name="A">Input tridiagonal matrix.</param>
    /// 
    /// <remarks>
    /// This function estimates the infinity and one norms, which are needed
    /// for estimating the condition number.  Using
    /// <see cref="Factor(FloatTriDiagMatrix,bool)"/> with the estimateCond
    /// set to false can result in quicker factoring, but the condition number
    /// cannot be estimated.
    /// </remarks>
    public void Factor(FloatTriDiagMatrix A)
    {
      // This passes true, so both norms are stored and ConditionNumber has real values to work
      // with, not the -1 markers.
      Factor(A, true);  // estimate the condition number.
    }

    /// <summary>
    /// Solves A*x = B for X given B.
    /// </summary>
    /// 
    /// <param name="B">
    /// Column vectors to be solved for.  The number of rows of <c>B</c> must
    /// match the number of rows of the tridiagonal matrix from which this
    /// factorization was produced.
    /// </param>
    /// 
    /// <returns>
    /// A matrix with the same dimensions as <c>B</c> containing each corresponding
    /// column of the solution.
    /// </returns>
    /// 
    /// <exception cref="MismatchedSizeException">
    /// Thrown if the dimensions of B are inconsistent with the dimensions of A.
    /// </exception>
    /// 
    /// <exception cref="SingularMatrixException">
    /// Thrown if the factored tridiagonal matrix is singular.
    /// </exception>
    /// 
    /// <remarks>
    /// <para>
    /// This is an efficient version of <c>inv(A)*B</c>.  The inverse
    /// of <c>A</c> is never explicitly created.
    /// </para>
    /// </remarks>
    public FloatMatrix Solve(FloatMatrix B)
    {
      // The singular check comes before the size check, so a singular factorization throws
      // SingularMatrixException whatever shape B has.
      if (IsSingular)
        throw new SingularMatrixException(
                  "Attempted linear solve with singular matrix.");
      if ( d_.Length != B.Rows )
        throw new MismatchedSizeException("Linear solve", d_.Length, 
                                           B.Rows);
    
      // x's returned in B.
      FloatMatrix sol = (FloatMatrix)B.Clone();

      // The native solve overwrites its right-hand side in place, so it works on the clone sol and
      // the caller's B is left as it was.
      int stat;
      stat = MatrixKernel.MatrixDotNetBlas.SolveTriDiagFromLUFact(d_.Length,
                                                           B.Cols, dl_.DataBlock,
                                                           d_.DataBlock,
                                                           du_.DataBlock, 
                                                           du2_.DataBlock,
                                                           ipvt_,
                                                           sol.DataBlock, 
                                                           sol.Rows);
      // A negative status means an invalid argument; its magnitude is the position of that
      // argument, which is why -stat goes into the message.
      if ( stat < 0 )
      {
        string msg = string.Format(
          "Ivalid parameter in call to MatrixDotNetBlas.SolveTriDiagFromLUFact: {0}", -stat);
        throw new NMathException(msg);
      }
      return sol;
    }


    /// <summary>
    /// Solves <c>A*x = B</c> for X given B where <c>B</c> is a vector
    /// representing a column matrix.
    /// </summary>
    /// 
    /// <param name="b">
    /// Right hand side vector to be solved for.  The length of B
    /// must match the order of the tridiagonal matrix from which this 
    /// factorization was produced.
    /// </param>
    /// 
    /// <returns>The solution vector.</returns>
    /// 
    /// <exception cref="SingularMatrixException">
    /// Thrown if the factored tridiagonal matrix is singular.
    /// </exception>
    /// 
    /// <exception cref="NMathException">
    /// Thrown if there's an error in a call to LAPACK.
    /// </exception>
    ///
    /// <remarks>
    /// <para>
    /// This is an efficient version of <c>inv(A)*B</c>.  The inverse of <c>A</c>
    /// is never explicitly created.
    /// </para>
    /// </remarks>
    public FloatVector Solve(FloatVector b)
    {
      // b becomes a one-column matrix, so the vector overload shares the same checks and the same
      // native call as the matrix solve.
      FloatMatrix BM = new FloatMatrix(b);
      FloatMatrix sol = Solve(BM);
      return sol.Col(0);
    }

    /// <summary>
    /// Returns the matrix inverse of a tridiagonal matrix.
    /// </summary>
    /// 
    /// <returns>The inverse of the tridiagonal matrix.</returns>
    /// 
    /// <exception cref="SingularMatrixException">
    /// Thrown if the tridiagonal matrix is singular.
    /// </exception>
    /// 
    /// <remarks>
    /// <para>
    /// We do not recommend using this method to solve systems of equations.
    /// Instead, use the <see cref="Solve(FloatMatrix)"/> or
    /// <see cref="Solve(FloatVector)"/> methods.  The primary purpose of this
    /// method is for applications that explicitly need the inverse.
    /// </para>
    /// </remarks>
    public FloatMatrix Inverse()
    {
      if ( IsSingular )
        throw new SingularMatrixException(
                  "Attempted to invert a singular matrix.");
      // Solving against the identity gives the inverse one column at a time; for n = 4 that is
      // four right-hand sides in a single native call.
      FloatMatrix iden = new FloatMatrix(Rows, Cols);
      iden.Diagonal().Set(Slice.All, 1);
      return Solve(iden);
    }

    /// <summary>
    /// Returns the determinant of a factored tridiagonal matrix.
    /// </summary>
    /// 
    /// <returns>The determinant of the tridiagonal matrix.</returns>
    public float Determinant()
    {
      // Zero is returned directly when singular, so the pivots and diagonal are never read from a
      // failed factorization.
      if ( IsSingular )
        return 0;

      // Every pivot entry that differs from its own index is counted as a row swap and flips the
      // sign; the determinant is that sign times the product of the factored main diagonal d_.
      int sign = 1;
      for ( int i = 0; i < ipvt_.Length; i++)
        if ( i != ipvt_[i] )
          sign = -sign;
      
      return sign * NMathFunctions.Product(d_);
    }

    /// <summary>
    /// Returns an estimate for the reciprocal condition number of a 
    /// (factored) tridiagonal matrix using the one norm.
    /// </summary>
    /// 
    /// <remarks>
    /// The condition number of a matrix measures the sensitivity of the
    /// solution of a system of linear equations to errors in the data.  Values
    /// near 1 indicate a well conditioned matrix.
    /// </remarks>
    public float ConditionNumber()
    {
      return ConditionNumber(NormType.OneNorm);
    }

    /// <summary>
    /// Returns an estimate for the reciprocal condition number of a 
    /// (factored) tridiagonal matrix using the specified norm.
    /// </summary>
    /// 
    /// <param name="norm">
    /// <para>
    /// The type of norm to use when computing the condition number.  Norms
    /// should only be used in accordance with the following table:
    /// </para>
    /// <list type="table" header="row">
    /// <listheader>
    /// <description>
    /// Recommendations on the use of norm types 
    /// (<see cref="NormType"/>) to 
    /// accurately compute the condition number.
    /// </description>
    /// </listheader>
    /// <item>
    /// <term>
    /// Matrix Type
    /// </term>
    /// <term>
    /// <see cref="NormType"/>
    /// </term>
    /// <term>
    /// <see cref="NormType"/>
    /// </term>
    /// <term>
    /// <see cref="NormType"/>
    /// </term>
    /// </item>
    /// <item>
    /// <term>
    /// Tridiag
    /// </term>
    /// <term>
    /// YES
    /// </term>
    /// <term>
    /// YES
    /// </term>
    /// <term>
    /// YES
    /// </term>
    /// </item>
    /// </list>
    /// </param>
    /// 
    /// <returns>An approximation of the condition number.</returns>
    /// 
    /// <remarks>
    /// The condition number of a matrix measures the sensitivity of the
    /// solution of a system of linear equations to errors in the data.  Values
    /// near 1 indicate a well conditioned matrix.
    /// </remarks>
    public float ConditionNumber(NormType norm)
    {
      // Zero is returned for a singular factorization without calling the native routine.
      if ( IsSingular )
        return 0;
      sbyte normType;
      float mat_norm;
      
      // Only the One and Infinity norms are accepted; each one pairs its stored norm with the flag
      // character that selects it in the native call. Any other norm type throws.
      switch ( norm )
      {
        case NormType.OneNorm :
          // If Factor ran with estimateCond false, this holds -1 rather than a real norm.
          mat_norm = oneNorm_;
          normType = (sbyte)'1';
          break;
        case NormType.InfinityNorm :
          mat_norm = infNorm_;
          normType = (sbyte)'I';
          break;
        default :
          throw new InvalidArgumentException(
                        "Invalid norm type in FloatTriDiagFact::ConditionNumber.");
      }

      float rcond = MatrixKernel.MatrixDotNetBlas.CondNumberFromTriDiagLU(normType, d_.Length, 
                                                           dl_.DataBlock,
                                                           d_.DataBlock,
                                                           du_.DataBlock, 
                                                           du2_.DataBlock,
                                                           ipvt_,
                                                           mat_norm);
      // A negative result is read as an invalid-argument status, so the error message negates it
      // to give the parameter position.
      if ( rcond < 0 )
      {
        string msg = string.Format(
          "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromTriDiagLU: {0}", -rcond);
        throw new NMathException(msg);
      }
      return rcond;

    }
    #endregion

  #region ISerializable Members

    /// <include file='codedoc/comments.xml' path='comments/ISerializableMembers/*' />
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // The names used here must match the ones read back by the deserializing constructor.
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

    /// <include file='codedoc/comments.xml' path='comments/ICloneableMember/*' />
    public Object Clone()
    {
      // Every array is copied, so the clone shares no storage with this instance.
      FloatTriDiagFact c = new FloatTriDiagFact();
    
      c.d_ = (FloatVector)d_.Clone();
      c.dl_ = (FloatVector)dl_.Clone(); 
      c.du_ = (FloatVector)du_.Clone(); 
      c.du2_ = (FloatVector)du2_.Clone(); 

      c.ipvt_ = new int[ipvt_.Length];
      Array.Copy(ipvt_, c.ipvt_, ipvt_.Length);
    
      c.oneNorm_ = oneNorm_;
      c.infNorm_ = infNorm_;
      c.info_ = info_;

      return c;
    }

  #endregion

  #region Internal Methods 

    internal void Factor(FloatTriDiagMatrix A, bool estimateCond)
    { 
      // The square check comes first, so a non-square matrix throws before any norm is computed or
      // any field is changed.
      if ( A.Rows != A.Cols )
        throw new MatrixNotSquareException("Factor tridiagonal matrix.",
                                            A.Rows, A.Cols);
      // The norms come from the original matrix, before its diagonals are copied out and
      // overwritten by the factorization.
      if(estimateCond)
      {
        oneNorm_ = MatrixFunctions.OneNorm(A);
        infNorm_ = MatrixFunctions.InfinityNorm(A);
      } 
      else
      {
        // -1 marks a norm that was not estimated; no norm can be negative, so the marker cannot be
        // mistaken for a real value.
        oneNorm_ = -1;
        infNorm_ = -1;
      }

      // The diagonals are cloned because the native factorization writes its results into these
      // arrays; without the clone, A itself would be overwritten. Diagonal(2) of a tridiagonal
      // matrix is a new zero vector, which gives du2_ its working space.
      dl_  = (FloatVector)A.Diagonal(-1).Clone();
      d_   = (FloatVector)A.Diagonal().Clone();
      du_  = (FloatVector)A.Diagonal(1).Clone();
      du2_ = (FloatVector)A.Diagonal(2).Clone();
      // One pivot entry is kept per row.
      ipvt_ = new int[A.Rows];

      info_ = MatrixKernel.MatrixDotNetBlas.TriDiagLUFact(A.Rows, dl_.DataBlock,
                                           d_.DataBlock, du_.DataBlock, 
                                           du2_.DataBlock, ipvt_);
    }

    #endregion
    
  #region Private Fields

    private FloatVector d_;
    private FloatVector dl_;
    private FloatVector du_;
    private FloatVector du2_;
    private float    oneNorm_; // = -1 if not estimated.
    private float    infNorm_; // = -1 if not estimated.
    private int         info_;
    private int[]       ipvt_;
   
    static LicenseChecker license = new LicenseChecker();

    private const string PivotsName             = "Pivots";
    private const string InfoName               = "Info";
    private const string OneNormName            = "OneNorm";
    private const string InfNormName            = "InfNorm";
    private const string DiagonalName           = "Diagonal";
    private const string LowerDiagonalName      = "LowerDiagonal";
    private const string FirstUpperDiagonalName = "FirstUpperDiagonal";
    private const string SecondUpperDiagonalName  = "SecondUpperDiagonal";
    #endregion

  }
}
