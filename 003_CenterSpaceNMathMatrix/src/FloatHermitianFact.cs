using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Factorization of a Hermitian matrix 
  /// </summary>
  [Serializable()]
  public class FloatHermitianFact : ICloneable, ISerializable
  {
    //
    // Private fields.
    //
    private const String InfoName = "Info";
    private const String OneNormName = "OneNorm";
    private const String FactorizationName = "Factorization";
    private const String PivotsName = "Pivots";
    FloatHermitianMatrix factorization_;        
    Single oneNorm_;                           // one norm (for condition number)
    Int32[] ipiv_;                             // permutation indices
    Int32 info_;                               // status return

    //
    // Constructors.
    //

    internal FloatHermitianFact()
    {
    }

    /// <summary>
    /// Factory constructor to create a factorization.
    /// </summary>
    public FloatHermitianFact( FloatHermitianMatrix A )
    {
      Factor( A );
    }

    /// <summary>
    /// Creates a Hermitian factorization object from serialized data.
    /// </summary>
    public FloatHermitianFact( SerializationInfo si, StreamingContext ctx )
    {
      factorization_ = (FloatHermitianMatrix) si.GetValue( FactorizationName, typeof(FloatHermitianMatrix) );
      info_ = (Int32) si.GetValue( InfoName, typeof(Int32) );
      oneNorm_ = (Single) si.GetValue( OneNormName, typeof(Single) );
      ipiv_ = (Int32[]) si.GetValue( PivotsName, typeof(Int32[]) );
    }

    /// <summary>
    /// The row dimension of the factorized matrix.
    /// </summary>
    public Int32 Rows
    {
      get { return factorization_.Rows; }
    }

    /// <summary>
    /// The column dimension of the factorized matrix.
    /// </summary>
    public Int32 Cols
    {
      get { return factorization_.Cols; }
    }

    /// <summary>
    /// Is the factorized matrix singular?
    /// </summary>
    public Boolean IsSingular
    {
      // A positive status from the factor call marks an exactly singular matrix; zero means
      // success.
      get { return info_ > 0; }
    }

    /// <summary>
    /// Is this a valid factorization?
    /// </summary>
    public Boolean IsGood
    {
      get { return !IsSingular; }
    }

    /// <summary>
    /// Computes the factorization of a Hermitian matrix A.
    /// </summary>
    /// <remarks>
    /// After factoring, operations like Solve, IsGood, Determinant, and Inverse
    /// will use the results of factorization. If a factorization has been performed
    /// Factor will overwrite it with a new factorization. A factored 
    /// FloatHermitianFact can be refactored with a new matrix.
    /// </remarks>
    /// <param name="A">The matrix to factor.</param>
    public void Factor( FloatHermitianMatrix A )
    {
      Factor( A, true );
    }

    /// <summary>
    /// Solve AX = B for X.
    /// </summary>
    /// <remarks>
    /// Solves A*X = B for X where A is a matrix factorization from the <see cref="Factor(FloatHermitianMatrix)"/>
    /// method. The number of rows in the right hand side matrix, B, must equal
    /// the number of rows in the factorized matrix.
    /// </remarks>
    public FloatComplexMatrix Solve( FloatComplexMatrix B )
    {
      if ( !IsGood )
        throw new
          SingularMatrixException( "Attempted linear solve with an singular matrix." );

      if ( factorization_.Rows != B.Rows )
        throw new MismatchedSizeException( "Linear solve", factorization_.Rows, B.Rows );

      // The solve overwrites its right-hand side, so B is cloned to leave the caller's matrix
      // unchanged.
      FloatComplexMatrix X = (FloatComplexMatrix) B.Clone();
      Int32 typedInfo = MatrixDotNetBlas.SolveSymFromFact( factorization_.Order,
                                                           B.Cols,
                                                           factorization_.DataVector.DataBlock,
                                                           ipiv_,
                                                           X.DataBlock,
                                                           X.Rows );

      if ( typedInfo < 0 )
      {
        String msg = String.Format("Ivalid parameter in call to MatrixDotNetBlas.SolveSymPDTriDiagFromFact: {0}", -typedInfo);
        throw new NMathException(msg);
      }

      return X;
    }

    /// <summary>
    /// Solve Ax = b for x.
    /// </summary>
    /// <remarks>
    /// Solves A*x = b for x where A is a matrix
    /// factorization from the <see cref="Factor(FloatHermitianMatrix)"/> method. The number of
    /// elements in the right hand side vector, b, must equal
    /// the dimension of the factorized matrix.
    /// </remarks>
    public FloatComplexVector Solve( FloatComplexVector b )
    {
      // The vector is wrapped as a one-column matrix, so its length must equal the order.
      FloatComplexMatrix B = new FloatComplexMatrix( b );
      FloatComplexMatrix X = Solve( B );
      return X.Col(0);
    }

    /// <summary>
    /// Determine the inverse of a factored matrix.
    /// </summary>
    public FloatHermitianMatrix Inverse()
    {
      if ( !IsGood )
        throw new
          SingularMatrixException( "Attempted to invert an invalid factorization." );

      // The inverse is computed in place, so a clone keeps the stored factorization usable
      // afterwards.
      FloatHermitianMatrix retMat = (FloatHermitianMatrix)factorization_.Clone();
      Int32 typedInfo = MatrixDotNetBlas.InverseFromSymFact(retMat.Order, retMat.DataVector.DataBlock, ipiv_);

      if ( typedInfo > 0 )
        throw new
          SingularMatrixException( "Attempted to invert a singular matrix." );

      if ( typedInfo < 0 )
      {
        String msg = String.Format("Ivalid parameter in call to MatrixDotNetBlas.InverseFromSymPDFact: {0}", -typedInfo);
        throw new NMathException(msg);
      }

      return retMat;
    }

    /// <summary>
    /// Find the determinant of a factored matrix.
    /// </summary>
    /// <remarks>
    /// Will not overflow, but may underflow.
    /// </remarks>
    public FloatComplex Determinant()
    {
      if ( !IsGood )
        return (FloatComplex) 0.0f;

      FloatComplex det = (FloatComplex) 1.0f;
      for ( Int32 i = 0; i < factorization_.Order; i++ )
      {
        // A positive pivot marks a 1x1 block whose diagonal entry joins the determinant. A negative
        // pivot opens a 2x2 block over rows i and i+1, counted once as d1*d2 minus the squared
        // modulus of its off-diagonal; the loop steps past i+1.
        if ( ipiv_[i] > 0 )  // 1x1
          det *= factorization_[i, i];
        else if ( ipiv_[i++] < 0 ) // 2x2
          det *= factorization_[i-1, i-1]*factorization_[i, i] - factorization_[i-1, i]*factorization_[i, i-1];
      }
      return det;
    }

    /// <summary>
    /// Compute the condition number.
    /// </summary>
    /// <remarks>
    /// Returns an estimate of the condition number of a factored matrix.
    /// A low number indicates a well conditioned matrix (1.0 is the lower limit);
    /// a high number indicates a ill conditioned matrix.
    /// </remarks>
    public Single ConditionNumber()
    {
      // Catch singularity first.
      if ( !IsGood )
        return 0.0f;

      // The one-norm saved at factor time is required; factoring with estimateCond false stores -1
      // instead.
      Single condNum = MatrixDotNetBlas.CondNumberFromSymFact( factorization_.Order, factorization_.DataVector.DataBlock, ipiv_, oneNorm_ );

      // A negative return reports an invalid argument by its position, not a real estimate.
      if ( condNum < 0 )
      {
        String msg = String.Format("Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromSymPDFact: {0}", -condNum);
        throw new NMathException(msg);
      }
      else
        return condNum;
    }

    #region Serialization

    /// <summary>
    /// Implements <see cref="ISerializable"/>.
    /// </summary>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      si.AddValue( FactorizationName, factorization_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
      si.AddValue( PivotsName, ipiv_ );
    }
    #endregion

    #region Copying

    /// <summary>
    /// Clone the factorization.
    /// </summary>
    public Object Clone()
    {
      FloatHermitianFact result = new FloatHermitianFact();
      result.factorization_ = (FloatHermitianMatrix)factorization_.Clone();
      result.oneNorm_ = oneNorm_;
      result.info_ = info_;
      // The pivots are copied into a new array so the clone shares nothing with this
      // factorization.
      result.ipiv_ = new Int32[ipiv_.Length];
      Array.Copy(ipiv_, result.ipiv_, ipiv_.Length);
      return result;
    }
    #endregion

    internal void Factor( FloatHermitianMatrix A, Boolean estimateCond )
    {
      // Save one-norm for condition estimate.
      if ( estimateCond )
        oneNorm_ = MatrixFunctions.OneNorm( A );
      else
        oneNorm_ = -1.0f;
      
      // Factor the matrix.
      factorization_ = (FloatHermitianMatrix)A.Clone();
      ipiv_ = new Int32[factorization_.Order];
      // The factor call writes the factors into the clone and fills ipiv_; its status goes to
      // info_, which Solve, Inverse and Determinant check.
      info_ = MatrixDotNetBlas.SymFact( factorization_.Order, factorization_.DataVector.DataBlock, ipiv_ );
    }

    private static LicenseChecker license = new LicenseChecker();
  }
}
