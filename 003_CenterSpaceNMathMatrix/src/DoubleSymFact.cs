using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Double symmetric matrix factorization, 
  /// <see cref="DoubleSymmetricMatrix.Factorization"/>.
  /// </summary>
  /// <remarks>
  /// This class provides class provides methods to query the attributes
  /// of the factorization, and methods to solve linear systems of the form
  /// <c>Ax=B</c> once the factorization has been performed. 
  /// </remarks>
  [Serializable]
  public class DoubleSymFact :
    ICloneable,
    ISerializable
  {
    /// <summary>
    /// Leaves all fields unset; used by Clone, which fills them in right after.
    /// </summary>
    internal DoubleSymFact()
    {}

    /// <summary>
    /// Constructs a DoubleSymFact by computing the factorization of the passed
    /// DoubleSymmetricMatrix.
    /// </summary>
    public DoubleSymFact( DoubleSymmetricMatrix A )
    {
      Factor( A );
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    public DoubleSymFact( SerializationInfo si, StreamingContext ctx )
    {
      // Keys must match those written in GetObjectData.
      factorization_ = (DoubleSymmetricMatrix)si.GetValue( FactorizationName, typeof( DoubleSymmetricMatrix ) );

      info_ = (int)si.GetValue( InfoName, typeof( int ) );
      oneNorm_ = (double)si.GetValue( OneNormName, typeof( double ) );
      ipiv_ = (int[])si.GetValue( PivotsName, typeof( int[] ) );
    } // end constructor ( SerializationInfo, StreamingContext )


    #region Public Properties

    /// <summary>The number of rows.</summary>
    public int Rows
    {
      get { return factorization_.Rows; }
    }

    /// <summary>The number of columns.</summary>
    public int Cols
    {
      get { return factorization_.Cols; }
    }

    /// <summary>
    /// Is the factored matrix singular?
    /// </summary>
    public bool IsSingular
    {
      // A positive info code from the factorization marks a zero pivot; a negative code is not
      // treated as singular.
      get { return info_ > 0; }
    }

    /// <summary>
    /// Is the factorization valid?
    /// </summary>
    public bool IsGood
    {
      get { return !IsSingular; }
    }

    #endregion // Public Properties

    #region Public Methods

    /// <summary>
    /// Factors (or re-factors) a DoubleSymmetricMatrix.
    /// </summary>
    public void Factor( DoubleSymmetricMatrix A )
    {
      Factor( A, true );
    }

    /// <summary>
    /// Solves the linear system <c>AX=B</c> once the factorization
    /// has been performed.
    /// </summary>
    /// <param name="B">A matrix.</param>
    /// <returns>The solution of the linear system <c>AX=B</c></returns>
    public DoubleMatrix Solve( DoubleMatrix B )
    {
      if ( !IsGood )
        throw new SingularMatrixException(
          "Attempted linear solve with an singular matrix." );

      // Only the rows must agree; B may have any number of columns, each solved as a separate
      // right-hand side.
      if ( factorization_.Rows != B.Rows )
        throw new MismatchedSizeException( "Linear solve",
          factorization_.Rows, B.Rows );

      // The solve overwrites its right-hand side, so a clone is passed to keep B unchanged.
      DoubleMatrix result = (DoubleMatrix)B.Clone();
      int ret = MatrixDotNetBlas.SolveSymFromFact( factorization_.Order, B.Cols,
        factorization_.DataVector.DataBlock, ipiv_,
        result.DataBlock, result.Rows );

      // A negative return names the position of the bad argument, reported here as a positive
      // number.
      if ( ret < 0 )
      {
        string reason =
          String.Format( "Ivalid parameter in call to MatrixDotNetBlas.SolveSymPDTriDiagFromFact: {0}", -ret );

        throw new NMathException( reason );
      }

      return result;
    } // end Solve()

    /// <summary>
    /// Solves the linear system <c>Ax=b</c> once the factorization
    /// has been performed.
    /// </summary>
    /// <param name="b">A vector.</param>
    /// <returns>The solution of the linear system <c>Ax=b</c></returns>
    public DoubleVector Solve( DoubleVector b )
    {
      // The vector becomes a one-column matrix so the matrix solve can be reused, and its first
      // column is returned.
      DoubleMatrix bMatrix = new DoubleMatrix( b );

      DoubleMatrix tempResult = Solve( bMatrix );

      return tempResult.Col( 0 );
    } // end Solve( DoubleVector )


    /// <summary>
    /// Computes the inverse of the matrix that was factored to obtain
    /// <c>this</c> factorization.
    /// </summary>
    /// <returns>The inverse of the matrix whose factorization is <c>this</c></returns>
    public DoubleSymmetricMatrix Inverse()
    {
      if ( !IsGood )
        throw new SingularMatrixException(
          "Attempted to invert an invalid factorization." );

      // Inversion works in place over the factored data, so a clone keeps the stored factorization
      // available for more solves.
      DoubleSymmetricMatrix result = (DoubleSymmetricMatrix)factorization_.Clone();

      int ret = MatrixDotNetBlas.InverseFromSymFact( result.Order,
        result.DataVector.DataBlock, ipiv_ );

      // A positive return means a zero pivot was hit during inversion.
      if ( ret > 0 )
        throw new SingularMatrixException(
          "Attempted to invert a singular matrix." );

      if ( ret < 0 )
      {
        string reason =
          String.Format( "Ivalid parameter in call to MatrixDotNetBlas.InverseFromSymPDFact: {0}", -ret );

        throw new NMathException( reason );
      }

      return result;
    } // end Inverse()

    /// <summary>
    /// Computes the determinant of the matrix that was factored to
    /// obtain <c>this</c> factorization.
    /// </summary>
    /// <returns>The determinant of the matrix whose factorization is <c>this</c></returns>
    public double Determinant()
    {
      // A singular factorization reports determinant zero rather than throwing.
      if ( !IsGood )
        return 0;

      double det = 1.0;

      // A positive pivot entry is a 1x1 block and contributes its diagonal; a negative entry opens a
      // 2x2 block over rows i and i+1 (the loop steps past i+1), contributing d11 * d22 - d12^2.
      for ( int i = 0; i < factorization_.Order; i++ )
        if ( ipiv_[i] > 0 )
          det *= factorization_[i, i];
        else if ( ipiv_[i++] < 0 )
          det *= ( factorization_[i - 1, i - 1] * factorization_[i, i] - factorization_[i - 1, i] * factorization_[i - 1, i] );

      return det;

    } // end Determinant()

    /// <summary>
    /// Computes an estimate of the condition number of the matrix that was
    /// factored to obtain <c>this</c> factorization.
    /// </summary>
    /// <returns>An estimate of the condition number of the matrix whose factorization is <c>this</c></returns>
    public double ConditionNumber()
    {
      // Returns zero for a singular factorization instead of an estimate.
      if ( !IsGood )
        return 0;

      // The estimate needs the one-norm of the original matrix, stored before factoring.
      double result = MatrixDotNetBlas.CondNumberFromSymFact( factorization_.Order,
          factorization_.DataVector.DataBlock, ipiv_, oneNorm_ );

      // A negative result signals an invalid argument rather than a condition estimate.
      if ( result < 0 )
      {
        string reason =
          String.Format( "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromSymPDFact: {0}", -result );

        throw new NMathException( reason );
      }

      return result;
    }

    /// <summary>
    /// Implements the <see cref="ISerializable"/> interface.
    /// </summary>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( FactorizationName, factorization_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
      si.AddValue( PivotsName, ipiv_ );
    } // end GetObjectData

    /// <summary>
    /// Creates a copy of a DoubleSymFact.
    /// </summary>
    public object Clone()
    {
      DoubleSymFact result = new DoubleSymFact();

      result.factorization_ = (DoubleSymmetricMatrix)factorization_.Clone();
      result.oneNorm_ = oneNorm_;
      result.info_ = info_;
      // The pivot array is copied so the clone does not share it with this instance.
      result.ipiv_ = new int[ipiv_.Length];
      Array.Copy( ipiv_, result.ipiv_, ipiv_.Length );

      return result;
    }

    #endregion // Public Methods

    #region Private Members

    internal void Factor( DoubleSymmetricMatrix A, bool estimateCond )
    {
      // The one-norm must come from A before factoring, because the factorization overwrites its
      // clone; -1 marks it as not computed.
      if ( estimateCond )
        oneNorm_ = MatrixFunctions.OneNorm( A );
      else
        oneNorm_ = -1.0;

      // The factorization works in place, so A is cloned to leave the caller's matrix unchanged.
      factorization_ = (DoubleSymmetricMatrix)A.Clone();

      // One pivot entry per row, filled by the factorization routine.
      ipiv_ = new int[factorization_.Order];

      // The return code is kept as info_, which IsSingular and IsGood read.
      info_ = MatrixDotNetBlas.SymFact( factorization_.Order,
        factorization_.DataVector.DataBlock, ipiv_ );
    } // end Factor()

    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string FactorizationName = "Factorization";
    private const string PivotsName = "Pivots";

    private DoubleSymmetricMatrix factorization_;
    private double oneNorm_;
    private int[] ipiv_;

    private int info_;

    #endregion // Private Members
    private static LicenseChecker license = new LicenseChecker();
  } // end DoubleSymFact
} // end namespace CenterSpace.NMath.Matrix
