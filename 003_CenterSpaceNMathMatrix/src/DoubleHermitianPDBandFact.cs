using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>Double-precision, complex Hermitian positive definite banded 
  ///	matrix factorization.
  /// </summary>
  [Serializable]
  public class DoubleHermitianPDBandFact : ICloneable, ISerializable
  {
    const string InfoName = "Info";
    const string OneNormName = "OneNorm";
    const string LUFactName = "LUFact";    
    const string HalfBandwidthName = "HalfBandwidth";
    
    internal DoubleHermitianPDBandFact()
    {
    }

    ///<summary>
    /// Constructs a <see cref="DoubleHermitianPDBandFact" /> from the given 
    /// Hermitian positive definite banded matrix.
    ///</summary>
    public DoubleHermitianPDBandFact( DoubleHermitianBandMatrix A )
    {
      Factor( A );
    }

    ///<summary>Deserialization constructor.</summary>
    public DoubleHermitianPDBandFact( SerializationInfo si, 
      StreamingContext ctx )
    {
     // The fields are read back by the same names that GetObjectData writes.
     luFact_ = (DoubleComplexMatrix) 
        si.GetValue( LUFactName, typeof( DoubleComplexMatrix ) );
     
     halfBandwidth_ = (int) 
      si.GetValue( HalfBandwidthName, typeof( int ) );
     
      info_ = (int) si.GetValue( InfoName, typeof( int ) );
      oneNorm_ = (double) si.GetValue( OneNormName, typeof( double ) );
    }
    
    ///<summary>The number of rows in this factorization.</summary>
    public int Rows 
    { 
      get 
      { 
        // The factor array has HalfBandwidth + 1 rows, so Cols is the matrix order; both Rows and
        // Cols report it.
        return luFact_.Cols;
      }
    }

    ///<summary>The number of columns in this factorization.</summary> 
    public int Cols 
    {
      get 
      {
        return luFact_.Cols;
      } 
    }

    ///<summary>The number of sub-diagonals in the systems to be solved
    /// with this factorization.
    ///</summary>
    public int HalfBandwidth 
    { 
      get 
      {
        return halfBandwidth_;
      } 
    }

    ///<summary>true if the factorization is good, that is if 
    /// this matrix is positive definite.
    ///</summary>
    public bool IsPositiveDefinite 
    {
      get 
      {
        // A positive info means the factorization found a leading minor that is not positive
        // definite; zero or negative counts as good.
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
    /// Finds the factorization of the positive definite matrix
    /// <paramref name="A" />, overwriting the current contents of this
    /// instance.
    ///</summary>
    public void Factor( DoubleHermitianBandMatrix A )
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
          "Attempted linear solve with invalid factorization" );
      }

      // B must have as many rows as the factored matrix.
      if ( luFact_.Cols != B.Rows )
      {
        throw new MismatchedSizeException( 
          "Linear solve", luFact_.Cols, B.Rows );
      }

      // The solve overwrites its right-hand side in place, so B is cloned first to leave the
      // caller's data unchanged.
      DoubleComplexMatrix x = (DoubleComplexMatrix) B.Clone();

      int info = MatrixDotNetBlas.SolveFromSymPDBandFact( Rows, 
        halfBandwidth_, B.Cols, luFact_.DataBlock, luFact_.Rows, 
        x.DataBlock, x.Rows );

      // A negative info gives the position of the bad argument as -info.
      if ( info < 0 ) 
      {
        string msg = String.Format( 
          "Ivalid parameter in call to " +
          "MatrixDotNetBlas.SolveFromSymPDBandFact: {0}", (-info) );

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
          "Attempted to invert with an invalid factorization." );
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
      if ( !IsGood ) 
      { 
        return 0.0;
      }

      // The diagonal of U is in row HalfBandwidth of the L U storage.
      // The determinant is the product of the square of those 
      // diagonal elements of U.

      DoubleComplexVector d = luFact_.Row( halfBandwidth_ );
      DoubleComplex det = 1.0;

      // For example, a diagonal of U holding 2 and 3 gives a determinant of 4 * 9 = 36.
      for ( int i = 0; i < d.Length; i++ ) det *= d[ i ]*d[ i ];

      return det;
    }

    /// <summary>
    /// Estimates the condition number of the matrix used to construct
    /// this <see cref="DoubleHermitianPDBandFact" />.
    /// </summary>
    /// <remarks>
    ///	This method uses a one-norm estimation technique
    ///	to estimate the condition number, requiring only O(n) time, 
    /// rather than O(n<sup>2</sup>) time to calculate it directly.
    ///</remarks>
    public double ConditionNumber()
    {
      if ( !IsGood ) return 0.0;

      double rCond = MatrixDotNetBlas.CondNumberFromSymPDBandFact(
        Cols, halfBandwidth_, 
        luFact_.DataBlock, luFact_.Rows, oneNorm_ );

      // A negative return signals a parameter error and not a reciprocal condition value.
      if ( rCond < 0.0 )
      {
        string msg = String.Format( 
          "Ivalid parameter in call to " +
          "MatrixDotNetBlas.CondNumberFromBandFact: {0}", (-rCond) );

        throw new NMathException ( msg );
      }

      return rCond;
    }

    ///<summary>Serialization support.</summary>
    public void GetObjectData( SerializationInfo si,
      StreamingContext ctx)
    {
      si.AddValue( LUFactName, luFact_ );
      si.AddValue( HalfBandwidthName, halfBandwidth_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
    }

    ///<summary>Makes a deep copy of this <see cref="DoubleHermitianPDBandFact"
    ////>.
    ///</summary>
    public object Clone()
    {
      DoubleHermitianPDBandFact C = new DoubleHermitianPDBandFact();
      C.luFact_ = (DoubleComplexMatrix) luFact_.Clone();    
      C.halfBandwidth_ = halfBandwidth_;
      C.oneNorm_ = oneNorm_;
      C.info_ = info_;

      return C;
    }

    internal void Factor( DoubleHermitianBandMatrix A, bool estimateCond )
    {
      if ( A.Rows != A.Cols )
      {
        throw new MatrixNotSquareException( 
          "Factor banded Hermitian positive definite matrix.", 
          A.Rows, A.Cols );
      }

      if ( estimateCond ) 
      {
        // The one-norm must come from the original A, before the factorization overwrites the
        // storage.
        oneNorm_ = MatrixFunctions.OneNorm( A );
      }
      else
      {
        // -1 marks that no norm was computed, so ConditionNumber's result is not meaningful for
        // this factorization.
        oneNorm_ = -1;
      }

      halfBandwidth_ = A.HalfBandwidth;
      // Band storage: each of the HalfBandwidth + 1 rows holds one diagonal, with the main
      // diagonal in the last row.
      luFact_ = new DoubleComplexMatrix( A.HalfBandwidth + 1, A.Cols );

      Range r = new Range( 0, 0 );

      int i;
      int rowNum = 0;
      // Diagonals go from the top superdiagonal down to the main one; each is aligned to the right
      // end of its row, matching upper band layout. For example, with half-bandwidth 2, row 0
      // holds diagonal 2 in columns 2 through n-1.
      for ( i = A.HalfBandwidth; i >= 0; i-- )
      {
        DoubleComplexVector d = A.Diagonal( i );
        r.Set( A.Cols-d.Length, Position.End, 1 );

        luFact_.Row( rowNum )[ r ] = d;
        rowNum++;
      }

      info_ = MatrixDotNetBlas.SymPDBandFact( A.Rows, halfBandwidth_, 
        luFact_.DataBlock, luFact_.Rows );
    }

    DoubleComplexMatrix luFact_;
    int halfBandwidth_;
    double oneNorm_;
    int info_;

    private static LicenseChecker license = new LicenseChecker();
  }
}
