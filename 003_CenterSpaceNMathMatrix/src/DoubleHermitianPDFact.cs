using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>Double-precision, complex Hermitian positive definite matrix 
  ///	factorization.
  ///</summary>
  [Serializable]
  public class DoubleHermitianPDFact : ICloneable, ISerializable
  {
    const string InfoName = "Info";
    const string OneNormName = "OneNorm";
    const string UName = "U";
    
    internal DoubleHermitianPDFact()
    {
    }

    ///<summary>
    /// Constructs the <see cref="DoubleHermitianPDFact" /> of the matrix 
    /// <paramref name="A" />.  Data in <paramref name="A" /> is not changed.
    ///</summary>
    public DoubleHermitianPDFact( DoubleHermitianMatrix A )
    {
      Factor( A );
    }

    ///<summary>Deserialization constructor.</summary>
    public DoubleHermitianPDFact( SerializationInfo si, 
      StreamingContext ctx )
    {
     // The fields are read back by the same names that GetObjectData writes.
     u_ = (DoubleHermitianMatrix) 
        si.GetValue( UName, typeof( DoubleHermitianMatrix ) );
     
      info_ = (int) si.GetValue( InfoName, typeof( int ) );
      oneNorm_ = (double) si.GetValue( OneNormName, typeof( double ) );
    }
    
    ///<summary>The number of rows in this factorization.</summary> 
    public int Rows 
    { 
      get 
      { 
        return u_.Rows;
      } 
    }

    ///<summary>The number of columns in this factorization.</summary>
    public int Cols 
    {
      get 
      {
        return u_.Cols;
      } 
    }

    ///<summary>true if the factorization is good, that is if this
    ///matrix is positive definite.
    ///</summary>
    public bool IsPositiveDefinite 
    {
      get 
      {
        // A positive info means the factorization stopped at a minor that is not positive
        // definite.
        return info_ > 0 ? false : true;
      }
    }

    ///<summary>true if the factorization is good, that is, if this 
    /// matrix is positive definite.
    ///</summary>
    public bool IsGood 
    {
      get 
      {
        return IsPositiveDefinite;
      }
    }

    ///<summary>
    /// Finds the factorization of the matrix <paramref name="A" />, 
    /// overwriting the current contents of this instance.
    ///</summary>
    public void Factor( DoubleHermitianMatrix A )
    {
      Factor( A, true );
    }

    ///<summary>
    /// Solves <em>A</em><b> x</b> = <paramref name="B"/>, where <em>A</em>
    /// is the original matrix used in this factorization.
    ///</summary>
    public DoubleComplexMatrix Solve( DoubleComplexMatrix B )
    {
      if ( !IsGood )
      {
        throw new SingularMatrixException(
          "Attempted linear solve with an invalid factorization." );
      }

      // B must have as many rows as the factored matrix.
      if ( u_.Rows != B.Rows )
      {
        throw new MismatchedSizeException( 
          "Linear solve", u_.Rows, B.Rows );
      }

      // The solve overwrites its right-hand side in place, so B is cloned first.
      DoubleComplexMatrix x = ( DoubleComplexMatrix ) B.Clone();

      int info = 
        MatrixDotNetBlas.SolveSymPDFromFact( u_.Rows, B.Cols, 
          u_.DataVector.DataBlock, x.DataBlock, x.Rows );

      if ( info < 0 ) 
      {
        string msg = String.Format( 
          "Ivalid parameter in call to " +
          "MatrixDotNetBlas.SolveSymPDTriDiagFromFact: {0}", (-info) );

        throw new NMathException ( msg );
      }

      return x;
    }

    ///<summary>
    /// Solves <em>A</em><b> x</b> = <paramref name="b"/>, where <em>A</em>
    /// is the original matrix used in this factorization.
    ///</summary>
    public DoubleComplexVector Solve( DoubleComplexVector b )
    {
      DoubleComplexMatrix B = new DoubleComplexMatrix( b );
      DoubleComplexMatrix X = Solve( B );

      return X.Col( 0 );
    }

    ///<summary>
    /// Calculates the inverse of the original matrix used in this 
    /// factorization.
    ///</summary>
    public DoubleHermitianMatrix Inverse() 
    {
      if ( !IsGood ) 
      {
        throw new SingularMatrixException(
          "Attempted to invert an invalid factorization." );
      }

      // The inversion works in place, so it runs on a clone to keep the factor usable afterwards.
      DoubleHermitianMatrix pfInv = 
        ( DoubleHermitianMatrix ) u_.Clone();

      int info = 
        MatrixDotNetBlas.InverseFromSymPDFact( pfInv.Order, 
          pfInv.DataVector.DataBlock );
      
      // A positive info means a diagonal entry of the factor is zero.
      if ( info > 0 ) 
      {
        throw new SingularMatrixException( 
          "Attempted to invert a singular matrix." );
      }

      if ( info < 0 ) 
      {
        string msg = String.Format(
          "Ivalid parameter in call to " +
          "MatrixDotNetBlas.InverseFromSymPDFact: {0}", (-info) );

        throw new NMathException ( msg );
      }
     
      return pfInv; 
    }

    ///<summary>
    /// Returns the determinant of the original matrix used in this 
    /// factorization.
    ///</summary>
    public DoubleComplex Determinant() 
    {
      if ( !IsGood ) 
      {
        return 0.0;
      }

      // The determinant is the product of the square of the
      // diagonal elements of U of the Cholesky factorization.

      DoubleComplex d = 1.0;

      // Each diagonal entry of U is squared; for example, entries 2 and 3 give a determinant of
      // 36.
      for ( int i = 0; i < u_.Order; i++ ) d *= u_[ i, i ]*u_[ i, i ];
      
      return d;
    }

    ///<summary>
    /// Estimates the condition number.
    ///</summary>
    /// <remarks>
    ///	The condition number, which measures the sensitivity of the
    ///	solution <em>x</em> in the linear system 
    ///	<em>A</em><b> x </b> = <b>b</b> to small perturbations in <em>A</em>
    ///	and <b>b</b>, is defined to be
    ///	
    ///	cond ( <em>A</em> ) = || <em>A</em> || &centidot; || <em>A</em><sup>-1</sup> ||.
    /// cond ( <em>A</em> ) = &infin; for singular matrices.
    ///
    /// <para>
    ///	This method uses a one-norm estimation technique
    ///	to estimate the condition number, requiring only O(n) time, 
    /// rather than O(n<sup>2</sup>) time to calculate it directly.
    ///</para>
    ///</remarks>
    public double ConditionNumber()
    {
      if ( !IsGood ) return 0.0;

      double rCond = MatrixDotNetBlas.CondNumberFromSymPDFact( u_.Order,
        u_.DataVector.DataBlock, oneNorm_ );

      if ( rCond < 0.0 )
      {
        string msg = String.Format( 
          "Ivalid parameter in call to " +
          "MatrixDotNetBlas.CondNumberFromSymPDFact: {0}", (-rCond) );

        throw new NMathException ( msg );
      }

      return rCond;
    }

    ///<summary>Serialization.</summary>
    public void GetObjectData( SerializationInfo si,
      StreamingContext ctx)
    {
      si.AddValue( UName, u_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
    }

    ///<summary>Makes a deep copy of this <see cref="DoubleHermitianPDFact"/>.
    ///</summary>
    public object Clone()
    {
      DoubleHermitianPDFact C = new DoubleHermitianPDFact();

      C.u_ = ( DoubleHermitianMatrix ) u_.Clone();
      C.oneNorm_ = oneNorm_;
      C.info_ = info_;

      return C;
    }

    internal void Factor( DoubleHermitianMatrix A, bool estimateCond )
    {
      if ( estimateCond ) 
      {
        // The norm is taken from A before cloning and factoring.
        oneNorm_ = MatrixFunctions.OneNorm( A );
      }
      else
      {
        oneNorm_ = -1;
      }

      // A is cloned so that the in-place packed factorization leaves the caller's matrix
      // untouched.
      u_ = ( DoubleHermitianMatrix ) A.Clone();
      
      info_ = MatrixDotNetBlas.SymPDFact( u_.Order, 
        u_.DataVector.DataBlock );
    }

    DoubleHermitianMatrix u_;
    double oneNorm_;
    int info_;

    private static LicenseChecker license = new LicenseChecker();
  }
}
