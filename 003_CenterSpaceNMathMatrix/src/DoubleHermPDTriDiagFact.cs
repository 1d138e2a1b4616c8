using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Double-precision, complex Hermitian positive definite tridiagonal 
  /// matrix factorization.
  ///</summary>
  [Serializable]
  public class DoubleHermPDTriDiagFact : ICloneable, ISerializable
  {
    const string InfoName = "Info";
    const string OneNormName = "OneNorm";
    const string DiagonalName = "Diagonal";
    const string LowerDiagonalName = "LowerDiagonal";

    internal DoubleHermPDTriDiagFact()
    {
    }

    ///<summary>
    /// Constructs the <see cref="DoubleHermPDTriDiagFact" /> of the matrix 
    /// <paramref name="A" />.  Data in <paramref name="A" /> is not changed.
    ///</summary>
    public DoubleHermPDTriDiagFact( DoubleComplexTriDiagMatrix A )
    {
      Factor( A );
    }

    ///<summary>Deserialization constructor.</summary>
    public DoubleHermPDTriDiagFact( SerializationInfo si, 
      StreamingContext ctx )
    {
      d_ = (DoubleVector)si.GetValue(
        DiagonalName, typeof( DoubleVector ) );    
      e_ = (DoubleComplexVector)si.GetValue(
        LowerDiagonalName, typeof( DoubleComplexVector ) );    
      // The fields are read back by the same names that GetObjectData writes.
      info_ = (int) si.GetValue( InfoName, typeof( int ) );
      oneNorm_ = (double) si.GetValue( OneNormName, typeof( double ) );
    }
    
    ///<summary>
    /// Returns the (square) order of the <see cref="DoubleHermPDTriDiagFact" />.
    ///</summary>
    public int Rows 
    { 
      get 
      { 
        return d_.Length;
      } 
    }

    ///<summary>
    /// Returns the (square) order of the <see cref="DoubleHermPDTriDiagFact" />.
    ///</summary>
    public int Cols 
    {
      get 
      {
        return d_.Length;
      } 
    }

    ///<summary>
    /// Returns <c>true</c> if the factorization is a 
    /// positive definite factorization, that is, if this 
    /// matrix is positive definite.
    ///</summary>
    public bool IsPositiveDefinite 
    {
      get 
      {
        // A positive info means a pivot was not positive, so the matrix is not positive definite.
        return info_ > 0 ? false : true;
      }
    }

    ///<summary>
    /// Returns true if the factorization is good, that is, if this 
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
    public void Factor( DoubleComplexTriDiagMatrix A )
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

      if ( d_.Length != B.Rows )
      {
        throw new MismatchedSizeException( 
          "Linear solve", d_.Length, B.Rows );
      }

      // The solve overwrites its right-hand side in place, so B is cloned first.
      DoubleComplexMatrix x = (DoubleComplexMatrix) B.Clone();

      int info = MatrixDotNetBlas.SolveSymPDTriDiagFromFact(
        d_.Length, B.Cols, d_.DataBlock, e_.DataBlock, 
        x.DataBlock, x.Rows );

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
    public DoubleComplexMatrix Inverse() 
    {
      if ( !IsGood ) 
      {
        throw new SingularMatrixException(
          "Attempted to invert an invalid factorization." );
      }

      DoubleComplexMatrix I = 
        new DoubleComplexMatrix( Rows, Cols );

      // Solving against the identity yields the inverse one column at a time.
      I.Diagonal().Set( Slice.All, 1.0 );

      return Solve ( I );
    }

    ///<summary>
    /// Returns the determinant of the original matrix used in this 
    /// factorization.
    ///</summary>
    public DoubleComplex Determinant() 
    {
      if ( !IsGood ) return 0.0;
      else return new DoubleComplex( NMathFunctions.Product( d_ ) );
    }

    /// <summary>
    /// Estimates the condition number of the matrix used to construct
    /// this <see cref="DoubleHermPDTriDiagFact" />.
    /// </summary>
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

      double rCond = 
        MatrixDotNetBlas.CondNumberFromSymPDTriDiagFact( 
          d_.Length, d_.DataBlock, e_.DataBlock, oneNorm_ );

      if ( rCond < 0.0 )
      {
        string msg = String.Format( 
          "Ivalid parameter in call to " +
          "MatrixDotNetBlas.CondNumberFromSymPDTriDiagFact: {0}", 
          (-rCond) );

        throw new NMathException ( msg );
      }

      return rCond;
    }

    ///<summary>Serialization.</summary>
    public void GetObjectData( SerializationInfo si,
      StreamingContext ctx)
    {
      si.AddValue( DiagonalName, d_ );
      si.AddValue( LowerDiagonalName, e_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
    }

    ///<summary>Makes a deep copy of this <see cref="DoubleHermPDTriDiagFact"/>.
    ///</summary>
    public object Clone()
    {
      DoubleHermPDTriDiagFact C = new DoubleHermPDTriDiagFact();

      C.d_ = (DoubleVector)d_.Clone();
      C.e_ = (DoubleComplexVector)e_.Clone();
      C.oneNorm_ = oneNorm_;
      C.info_ = info_;

      return C;
    }

    internal void Factor( 
      DoubleComplexTriDiagMatrix A, bool estimateCond )
    {
      if ( A.Rows != A.Cols )
      {
        throw new MatrixNotSquareException( 
          "Factor tridiagonal matrix.", A.Rows, A.Cols );
      }

      if ( estimateCond ) 
      {
        // The norm must be taken from A before d_ and e_ are overwritten by the factorization.
        oneNorm_ = MatrixFunctions.OneNorm( A );
      }
      else
      {
        oneNorm_ = -1;
      }

      // Only the real part of the diagonal is kept; a Hermitian matrix's diagonal is real, so any
      // imaginary parts are dropped.
      d_ = NMathFunctions.Real( A.Diagonal() );
      // The subdiagonal is cloned because the factorization overwrites e_ in place.
      e_ = ( DoubleComplexVector ) A.Diagonal( -1 ).Clone();

      info_ = MatrixDotNetBlas.SymPDTriDiagFact( A.Rows, 
        d_.DataBlock, e_.DataBlock );
    }

    DoubleVector d_;
    DoubleComplexVector e_;
    double oneNorm_;
    int info_;

    private static LicenseChecker license = new LicenseChecker();
  }
}
