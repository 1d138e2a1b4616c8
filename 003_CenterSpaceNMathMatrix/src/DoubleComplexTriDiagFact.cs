namespace CenterSpace.NMath.Matrix
{

using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Class representing the LU factorization of a general tridiagonal matrix,
/// <b>A</b>.
/// </summary>
/// 
/// <remarks>
/// <para>
/// Due to the specialized storage and operations associated with a 
/// tridiagonal matrix, this class does not derive from <see cref="DoubleComplexLUFact"/>.
/// </para>
/// <para>
/// <b>Serializable:</b>
/// This class supports <see href="http://www.codeproject.com/dotnet/objectxmlserialization.asp" target="_blank">XML Serialization</see> <b>and</b> the .NET binary serialization using <see cref="System.Runtime.Serialization.ISerializable"/>.
/// </para>
/// 
/// </remarks>
/// 
[Serializable]
public class DoubleComplexTriDiagFact : ICloneable, ISerializable
{
  /// <summary>
  /// Serialization keys; renaming any of them breaks previously stored factorizations.
  /// </summary>
  private const string PivotsName = "Pivots";
  private const string InfoName = "Info";
  private const string OneNormName = "OneNorm";
  private const string InfNormName = "InfNorm";

  private const string DiagonalName = "Diagonal";
  private const string LowerDiagonalName = "LowerDiagonal";
  private const string FirstUpperDiagonalName = "FirstUpperDiagonal";
  private const string SecondUpperDiagonalName = "SecondUpperDiagonal";

  private DoubleComplexVector d_;
  private DoubleComplexVector dl_;
  private DoubleComplexVector du_;
  /// <summary>
  /// Second superdiagonal filled by pivoting during the factorization; it is needed for solves and
  /// condition estimates.
  /// </summary>
  private DoubleComplexVector du2_;

  private double oneNorm_;
  private double infNorm_;

  private int info_;
  private int[] ipvt_;

  /// <summary>
  /// Creates an uninitialized LU factorization.
  /// </summary>
  /// 
  internal DoubleComplexTriDiagFact()
  {
  }

  /// <summary>
  /// Creates a LU factorization by performing the LU factorization of 
  /// <paramref name="A"/>.
  /// </summary>
  /// 
  /// <param name="A">a square tridiagonal matrix.</param>
  /// 
  /// <exception cref="MatrixNotSquareException"/>
  /// 
  public DoubleComplexTriDiagFact( DoubleComplexTriDiagMatrix A )
  {
    Factor( A );
  }

  /// <summary>
  /// Creates a LU factorization from serialized data.
  /// </summary>
  /// 
  /// <param name="si">the serialization information store, which
  /// contains the object's state.</param> 
  /// <param name="ctx">the serialization streaming context.</param> 
  /// 
  public DoubleComplexTriDiagFact(SerializationInfo si, StreamingContext ctx)
  {
    d_ = (DoubleComplexVector)si.GetValue( DiagonalName, 
      typeof(DoubleComplexVector) );
    dl_ = (DoubleComplexVector)si.GetValue( LowerDiagonalName, 
      typeof(DoubleComplexVector) );
    du_ = (DoubleComplexVector)si.GetValue( FirstUpperDiagonalName, 
      typeof(DoubleComplexVector) );
    du2_ = (DoubleComplexVector)si.GetValue( SecondUpperDiagonalName, 
      typeof(DoubleComplexVector) );

    ipvt_ = (int[])si.GetValue( PivotsName, typeof(int[]) );

    info_ = (int)si.GetValue( InfoName, typeof(int) );
    oneNorm_ = (double)si.GetValue( OneNormName, typeof(double) );
    infNorm_ = (double)si.GetValue( InfNormName, typeof(double) );
  }


  /// <summary>
  /// Number of rows of the factorized matrix.
  /// </summary>
  public int Rows
  {
    get { return d_.Length; }
  }

  /// <summary>
  /// Number of columns of the factorized matrix.
  /// </summary>
  public int Cols
  {
    get { return d_.Length; }
  }


  /// <summary>
  /// Is the matrix singular?
  /// </summary>
  public bool IsSingular
  {
    // A positive info gives the index of a zero pivot in U.
    get { return ( info_ > 0 ? true : false ); }
  }

  /// <summary>
  /// Is the factorization good? 
  /// </summary>
  public bool IsGood
  {
    get { return !IsSingular; }
  }

  /// <summary>
  /// Calculates the LU factorization of <paramref name="A"/>.
  /// </summary>
  /// 
  /// <param name="A">a square matrix.</param>
  /// 
  /// <exception cref="MatrixNotSquareException"/>
  /// 
  public void Factor( DoubleComplexTriDiagMatrix A )
  {
    Factor( A, true );
  }

  /// <summary>
  /// Solves the linear system for each column of <paramref name="B"/>
  /// using the stored factorization.
  /// </summary>
  /// 
  public DoubleComplexMatrix Solve( DoubleComplexMatrix B )
  {
    if ( IsSingular )
      throw new SingularMatrixException(
        "Attempted linear solve with singular matrix." );

    if ( d_.Length != B.Rows )
      throw new MismatchedSizeException(
        "Linear solve", d_.Length, B.Rows );

    // The solve overwrites its right-hand side, so B is copied and the copy holds the solution.
    DoubleComplexMatrix x = (DoubleComplexMatrix)B.Clone();

    int info = MatrixDotNetBlas.SolveTriDiagFromLUFact(
      d_.Length, B.Cols, dl_.DataBlock, d_.DataBlock, du_.DataBlock, 
      du2_.DataBlock, ipvt_, x.DataBlock, x.Rows );

    if ( info < 0 )
    {
      string msg = String.Format( 
        "Ivalid parameter in call to MatrixDotNetBlas.SolveTriDiagFromLUFact: {0}", -info );
      throw new NMathException( msg );
    }
    return x;
  }

  /// <summary>
  /// Wraps b as a single-column matrix and returns that column.
  /// </summary>
  public DoubleComplexVector Solve( DoubleComplexVector b )
  {
    DoubleComplexMatrix bm = new DoubleComplexMatrix( b );
    DoubleComplexMatrix x = Solve( bm );
    return x.Col( 0 );
  }

  public DoubleComplexMatrix Inverse()
  {
    if ( IsSingular ) 
      throw new SingularMatrixException(
        "Attempted to invert a singular matrix." );

    // Solving against the identity gives the inverse one column at a time.
    DoubleComplexMatrix identity = new DoubleComplexMatrix( Rows, Cols );
    identity.Diagonal().Set( Slice.All, 1.0 );
    return Solve( identity );
  }

  public DoubleComplex Determinant()
  {
    if ( IsSingular ) 
      return 0.0;
    else
    {
      // The pivot entries are compared with the zero-based row index; each swap flips the sign of
      // the product of U's diagonal.
      int sign = 1;

      for ( int i=0; i < ipvt_.Length; ++i )
        if ( i != ipvt_[i] ) 
          sign = -sign;

      // After factoring, d_ holds U's diagonal, so the product of its entries times the sign is
      // the determinant.
      return sign * NMathFunctions.Product( d_);
    }
  }

  public double ConditionNumber()
  {
    return ConditionNumber( NormType.OneNorm );
  }

  /// <summary>
  /// Returns zero for a singular matrix instead of throwing. The value comes from a
  /// condition-number routine working on the stored factors.
  /// </summary>
  public double ConditionNumber( NormType norm ) 
  {
    if ( IsSingular ) 
      return 0.0;
    else
    {
      char nrm;
      double matrixNorm;

      switch ( norm )
      {
      case NormType.OneNorm:
        matrixNorm = oneNorm_; nrm = '1'; break;
      case NormType.InfinityNorm:
        matrixNorm = infNorm_; nrm = 'I'; break;
      default:
        throw new InvalidArgumentException(
          "Invalid norm type in DoubleComplexTriDiagFact::ConditionNumber." );
      }

      // Uses the norm of A saved before factoring; when Factor ran without estimateCond this is
      // -1.
      double cond = MatrixDotNetBlas.CondNumberFromTriDiagLU(
        (sbyte) nrm, d_.Length, dl_.DataBlock, d_.DataBlock, du_.DataBlock, du2_.DataBlock, ipvt_, matrixNorm);

      if ( cond < 0 )
      {
        string msg = String.Format( 
          "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromTriDiagLU: {0}", -cond );
        throw new NMathException( msg );
      }

      return cond;
    }
  }

  public void GetObjectData( SerializationInfo si, StreamingContext ctx )
  {
    si.AddValue( DiagonalName, d_ );
    si.AddValue( LowerDiagonalName, dl_ );
    si.AddValue( FirstUpperDiagonalName, du_ );
    si.AddValue( SecondUpperDiagonalName, du2_ );
    si.AddValue( PivotsName, ipvt_ );
    si.AddValue( InfoName, info_ );
    si.AddValue( OneNormName, oneNorm_ );
    si.AddValue( InfNormName, infNorm_ );
  }

  /// <summary>
  /// Creates a copy of this LU factorization object.
  /// </summary>
  public object Clone() 
  {
    DoubleComplexTriDiagFact copy = new DoubleComplexTriDiagFact();

    copy.d_ = (DoubleComplexVector)d_.Clone();
    copy.dl_ = (DoubleComplexVector)dl_.Clone();
    copy.du_ = (DoubleComplexVector)du_.Clone();
    copy.du2_ = (DoubleComplexVector)du2_.Clone();
    copy.ipvt_ = new int[ipvt_.Length];
    Array.Copy( ipvt_, copy.ipvt_, ipvt_.Length );
    copy.oneNorm_ = oneNorm_;
    copy.infNorm_ = infNorm_;
    copy.info_ = info_;

    return copy;
  }

  /// <summary>
  /// Norms must be taken before factoring, since the diagonals are then overwritten by the LU
  /// factors.
  /// </summary>
  internal void Factor( DoubleComplexTriDiagMatrix A, bool estimateCond )
  {
    if ( A.Rows != A.Cols )
      throw new MatrixNotSquareException(
        "Factor tridiagonal matrix.", A.Rows, A.Cols );

    if ( estimateCond )
    {  
      oneNorm_ = MatrixFunctions.OneNorm( A );
      infNorm_ = MatrixFunctions.InfinityNorm( A );
    }
    else
    {
      // Don't waste time calculating these if we don't need to.
      oneNorm_ = -1.0;
      infNorm_ = -1.0;
    }

    dl_ = (DoubleComplexVector)(A.Diagonal(-1).Clone());
    d_ = (DoubleComplexVector)(A.Diagonal().Clone());
    du_ = (DoubleComplexVector)(A.Diagonal(1).Clone());
    // The band holds only three diagonals, so this copy is expected to supply storage of the right
    // length for the fill-in diagonal that the factorization writes.
    du2_ = (DoubleComplexVector)(A.Diagonal(2).Clone());
    ipvt_ = new int[A.Rows];

    info_ = MatrixDotNetBlas.TriDiagLUFact( 
      A.Rows, dl_.DataBlock, d_.DataBlock, du_.DataBlock, du2_.DataBlock, ipvt_ );
  }

 private static LicenseChecker license = new LicenseChecker();
}

////////////////////////////////////////////////////////////////////////////////
} // namespace
