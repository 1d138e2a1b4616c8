using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Symmetric indefinite factorization with pivoting. The factored matrix, the pivot indices and
  /// the original one-norm are kept for later solves, inverse, determinant and condition estimates.
  /// </summary>
  [Serializable]
  public class FloatSymFact : ICloneable, ISerializable
  {
    #region Fields

    // internal fields
    private FloatSymmetricMatrix factorization_;
    /// <summary>
    /// Holds -1 when the factorization was made without a condition estimate.
    /// </summary>
    private float oneNorm_;
    private int[] ipiv_;   

    // status field
    private int info_;

    #endregion
    #region Serialization names

      // Names used in serialization
    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string FactorizationName = "Factorization";
    private const string PivotsName = "Pivots";

    #endregion
    #region Constructors
    
    /// <summary>
    /// Empty instance used by Clone, which fills in every field itself.
    /// </summary>
    internal FloatSymFact() 
    {
    }

    public FloatSymFact( FloatSymmetricMatrix A ) 
    {
      Factor( A );
    }

    public FloatSymFact( SerializationInfo si, StreamingContext ctx )
    {
      factorization_ = (FloatSymmetricMatrix)si.GetValue(
          FactorizationName, typeof(FloatSymmetricMatrix) );
      info_ = (int) si.GetValue( InfoName, typeof(int) );
      oneNorm_ = (float) si.GetValue( OneNormName, typeof(float) );
      ipiv_ = (int[]) si.GetValue( PivotsName, typeof(int[]) );
    }
    #endregion


    public int Rows { get { return factorization_.Rows; } }
    public int Cols { get { return factorization_.Cols; } }

    public bool IsSingular { get { return info_ > 0; } }
    public bool IsGood { get { return !IsSingular; } }

    /// <summary>
    /// Complete factorization of a symmetric matrix
    /// </summary>
    /// <param name="A">symmetric matrix</param>
    public void Factor( FloatSymmetricMatrix A ) 
    {
      Factor( A, true );
    }

    /// <summary>
    /// Returns a solution X of the symmetric linear system A*X = B
    /// where A is the this factorization.
    /// </summary>
    /// <param name="B">conforming right side matrix</param>
    /// <returns>A new, conforming Matrix.</returns>
    public FloatMatrix Solve( FloatMatrix B ) 
    {
      if ( !IsGood )
        throw new SingularMatrixException( "Attempted linear solve with an singular matrix." );
      if ( factorization_.Rows != B.Rows )
        throw new MismatchedSizeException( "Linear solve", factorization_.Rows, B.Rows );

      // The solve overwrites its right side, so it works on a clone and B is left unchanged.
      FloatMatrix solvedMatrix = (FloatMatrix) B.Clone();

      int result = MatrixDotNetBlas.SolveSymFromFact(
        factorization_.Order, B.Cols, factorization_.DataVector.DataBlock,
      ipiv_, solvedMatrix.DataBlock, solvedMatrix.Rows );

      // A negative result names the offending argument by position, as -result.
      if ( result < 0 )
      {
        String s = String.Format( 
          "Ivalid parameter in call to MatrixDotNetBlas.SolveSymPDTriDiagFromFact: {0}", -result );
        throw new NMathException( s );
      }

      return solvedMatrix;

    }

    /// <summary>
    /// Returns a solution X of the linear system A*X = b
    /// where A is the this factorization.
    /// </summary>
    /// <param name="b">FloatVector right side of length N</param>
    /// <returns>A new, conforming vector</returns>
    public FloatVector Solve( FloatVector b ) 
    {
      // The vector is wrapped as a one-column matrix so that the matrix solve can be reused.
      FloatMatrix B = new FloatMatrix( b );
      FloatMatrix X = Solve(B);
      return X.Col(0);
    }

    /// <summary>
    /// Returns the inverse of the current factorization.
    /// </summary>
    public FloatSymmetricMatrix Inverse() 
    {
      if ( !IsGood )
        throw new SingularMatrixException( "Attempted to invert an invalid factorization." );
      
      // The inverse is computed in place, so a clone is used to keep the factorization reusable.
      FloatSymmetricMatrix inverse = (FloatSymmetricMatrix) factorization_.Clone();
      int result = MatrixDotNetBlas.InverseFromSymFact( inverse.Order, inverse.DataVector.DataBlock, ipiv_ );
      
      if ( result > 0 )
        throw new SingularMatrixException( "Attempted to invert a singular matrix." );
      if ( result < 0 ) 
      {
        String s = String.Format( 
          "Ivalid parameter in call to MatrixDotNetBlas.InverseFromSymPDFact: {0}", -result );
        throw new NMathException( s );
      }

      return inverse;
    }

    /// <summary>
    /// Returns the determinant of the current factorization.
    /// </summary>
    public float Determinant() 
    {
      if ( !IsGood )
        return 0;

      // A positive pivot marks a 1x1 block, which contributes its diagonal entry. A negative pivot
      // opens a 2x2 block over rows i and i+1, which contributes the block's determinant a*c -
      // b*b; the loop steps past i+1.
      float det = 1;
      for ( int i =0; i < factorization_.Order; i++ )
        if ( ipiv_[ i ] > 0 ) 
          det *= factorization_[ i,i ];
        else if ( ipiv_[ i++ ] < 0 )
          det *= factorization_[ i -1, i -1 ] * factorization_[ i, i ] -
                 factorization_[ i -1, i ] * factorization_[ i -1, i ];
      return det;
    }

    /// <summary>
    /// Returns an estimate of the condition number of the symmetric linear 
    /// system the factorization represents.
    /// The condition number is defined as 
    /// || A ||<SUB><I>inf</I></SUB> * || A<SUP>-1</SUP> ||<SUB><I>inf</I></SUB>.
    /// </summary>
    /// <seealso cref="CenterSpace.NMath.Matrix.FloatSymFact" />
    /// <returns>condition number</returns> 
    public float ConditionNumber() 
    {
      if ( !IsGood )
        return 0;

      // Uses the one-norm saved at Factor time. That value is -1 when Factor ran with estimateCond
      // false.
      float condNum = 
        MatrixDotNetBlas.CondNumberFromSymFact( factorization_.Order, factorization_.DataVector.DataBlock,
        ipiv_, oneNorm_ );

      if ( condNum < 0 ) 
      {
        String s = String.Format(
          "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromSymPDFact: {0}", -condNum );
        throw new NMathException( s );
      }

      return condNum;
    }

    #region Serializer

    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
        si.AddValue( FactorizationName, factorization_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
      si.AddValue( PivotsName, ipiv_ );
    }

    #endregion
    #region Overriden Object methods

    /// <summary>
    /// Deep copy: the factorization is cloned and the pivot array is copied element by element, so
    /// the two instances never share state.
    /// </summary>
    public Object Clone() 
    {
      FloatSymFact newFact = new FloatSymFact();
      newFact.factorization_ = (FloatSymmetricMatrix) factorization_.Clone();
      newFact.oneNorm_ = oneNorm_;
      newFact.info_ = info_;
      newFact.ipiv_ = new int[ ipiv_.Length ];
      Array.Copy( ipiv_, newFact.ipiv_, ipiv_.Length );

      return newFact;
    }

    #endregion
    #region Private helper methods

    /// <summary>
    /// The norm must be taken from A before factoring, because the factorization overwrites the
    /// clone. A itself is never modified.
    /// </summary>
    internal void Factor( FloatSymmetricMatrix A, bool estimateCond ) 
    {
      if ( estimateCond ) 
        oneNorm_ = MatrixFunctions.OneNorm( A );
      else
        oneNorm_ = -1.0F;

      factorization_ = (FloatSymmetricMatrix) A.Clone();
      // One pivot index per row, filled in by the factorization.
      ipiv_ = new int[ factorization_.Order ];

      info_ = MatrixDotNetBlas.SymFact( 
        factorization_.Order,
        factorization_.DataVector.DataBlock,
        ipiv_ );
    }
    #endregion

    // Validation code
    private static LicenseChecker license = new LicenseChecker();
  }
}
