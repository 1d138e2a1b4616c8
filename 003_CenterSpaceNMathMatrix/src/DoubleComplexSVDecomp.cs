/*
 * Computes and holds the singular value decomposition A = U * diag(s) * V^H of a complex matrix:
 * the columns of U, the real singular values s, and V itself rather than V^H. Factor fills every
 * field from one kernel call, whose job codes depend on which bases are wanted and whether they
 * are thin or full. Truncate can then zero small values and shrink the bases. Rank, the accessors,
 * Clone and serialization all read those same fields. Factor must run before the accessors, since
 * the parameterless constructor leaves the matrices null.
 */
namespace CenterSpace.NMath.Matrix
{

using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Class representing a double complex singular value decomposition.
/// </summary>
/// 
/// <seealso cref="DoubleComplexSVDecompServer">
/// DoubleComplexSVDecompServer
/// </seealso>
/// 
/// <remarks>
/// <para>
/// <b>Serializable:</b>
/// This class supports <see href="http://www.codeproject.com/dotnet/objectxmlserialization.asp" target="_blank">XML Serialization</see> <b>and</b> the .NET binary serialization using <see cref="System.Runtime.Serialization.ISerializable"/>.
/// </para>
/// 
/// </remarks>
/// 
[Serializable]
public class DoubleComplexSVDecomp : ICloneable, ISerializable
{
  private const string LeftVectorsName  = "LeftVectors";
  private const string RightVectorsName = "RightVectors";
  private const string SingularValuesName = "SingularValues";
  private const string ColsName = "Cols";
  private const string RowsName = "Rows";
  private const string InfoName = "Info";

  /// <summary>
  /// Shape of the factored matrix, set by Factor or read back from serialized data.
  /// </summary>
  private int rows_;
  private int cols_;
  /// <summary>
  /// U by columns: Rows by min(Rows, Cols) for thin jobs, Rows by Rows for full jobs, and 0 by 0
  /// when left vectors were not requested.
  /// </summary>
  private DoubleComplexMatrix leftVectors_;
  /// <summary>
  /// V by columns, stored after conjugate-transposing the kernel's V^H output.
  /// </summary>
  private DoubleComplexMatrix rightVectors_;
  /// <summary>
  /// Holds min(Rows, Cols) values; after Truncate the trailing entries may be zero.
  /// </summary>
  private DoubleVector singularValues_;
  /// <summary>
  /// Kernel status code; Factor throws on negative codes, so a nonzero value kept here comes from a
  /// positive code or from deserialized data.
  /// </summary>
  private int info_;

  public DoubleComplexSVDecomp()
  {
  }

  /// <summary>
  /// Lets the server choose which bases to compute and whether they are thin or full.
  /// </summary>
  internal DoubleComplexSVDecomp( DoubleComplexMatrix A, 
    bool computeLeftVectors, bool computeRightVectors, bool computeFull )
  {
    Factor( A, computeLeftVectors, computeRightVectors, computeFull );
  }

  public DoubleComplexSVDecomp( DoubleComplexMatrix A )
  {
    Factor( A );
  }

  /// <summary>
  /// Reads exactly the keys that GetObjectData writes, so the two must stay in step.
  /// </summary>
  public DoubleComplexSVDecomp( SerializationInfo si, StreamingContext ctx )
  {
    rows_ = si.GetInt32( RowsName );
    cols_ = si.GetInt32( ColsName );

    leftVectors_ = (DoubleComplexMatrix)si.GetValue( LeftVectorsName, 
      typeof( DoubleComplexMatrix ) );
    rightVectors_ = (DoubleComplexMatrix)si.GetValue( RightVectorsName, 
      typeof( DoubleComplexMatrix ) );
    singularValues_ = (DoubleVector)si.GetValue( SingularValuesName, 
      typeof( DoubleVector ) );
    info_ = si.GetInt32( InfoName );
  }


  public int Rows
  {
    get { return rows_; }
  }

  public int Cols
  {
    get { return cols_; }
  }

  /// <summary>
  /// After Truncate without full bases this is the truncated count; it is 0 when U was not
  /// computed.
  /// </summary>
  public int NumberLeftVectors
  {
    get 
    { 
      return leftVectors_.Cols;
    }
  }

  public int NumberRightVectors
  {
    get 
    { 
      return rightVectors_.Cols;
    }
  }

  public DoubleComplexMatrix LeftVectors
  {
    get { return leftVectors_; }
  }

  public DoubleComplexMatrix RightVectors
  {
    get { return rightVectors_; }
  }

  public DoubleVector SingularValues
  {
    get { return singularValues_; }
  }

  public int Rank
  {
    get 
    {
      // Counts the leading strictly positive values and stops at the first zero, so it relies on
      // descending order; for example [4, 1, 0, 0] gives 2.
      int i=0;
      while ( i < singularValues_.Length && singularValues_[i] > 0.0 )
      {
        ++i;
      } 

      return i;
    }
  }

  public bool Fail
  {
    get { return ( info_ == 0 ? false : true ); }
  }

  public DoubleComplexVector LeftVector( int i )
  {
    return leftVectors_.Col( i );
  }

  public DoubleComplexVector RightVector( int i )
  {
    return rightVectors_.Col( i );
  }

  public double SingularValue( int i )
  {
    return singularValues_[i];
  }

  /// <summary>
  /// Passes computeFull as false, so the bases are also cut down to the kept columns.
  /// </summary>
  public void Truncate( double tolerance )
  {
    Truncate( tolerance, false );
  }

  public void Factor( DoubleComplexMatrix A )
  {
    // Default job: thin U and V, with V as min(Rows, Cols) by Cols before transposing.
    Factor( A, true, true, false );
  }

  public object Clone() 
  {
    // Each array is cloned, so truncating the copy leaves this object unchanged.
    DoubleComplexSVDecomp decomp = new DoubleComplexSVDecomp();

    decomp.rows_ = rows_;
    decomp.cols_ = cols_;

    decomp.leftVectors_ = (DoubleComplexMatrix)leftVectors_.Clone();
    decomp.rightVectors_ = (DoubleComplexMatrix)rightVectors_.Clone();
    decomp.singularValues_ = (DoubleVector)singularValues_.Clone();
    decomp.info_ = info_;

    return decomp;
  }

  public void GetObjectData( SerializationInfo si, StreamingContext ctx )
  {
    si.AddValue( RowsName, rows_ );
    si.AddValue( ColsName, cols_ );

    si.AddValue( LeftVectorsName, leftVectors_, 
      typeof(DoubleComplexMatrix) );
    si.AddValue( RightVectorsName, rightVectors_, 
      typeof(DoubleComplexMatrix) );
    si.AddValue( SingularValuesName, singularValues_, 
      typeof(DoubleVector) );
    si.AddValue( InfoName, info_ );
  }

  internal void Factor( DoubleComplexMatrix A, 
    bool computeLeftVectors, bool computeRightVectors, bool computeFull )
  {
    rows_ = A.Rows; 
    cols_ = A.Cols;

    // Number of singular values. For example, a 5 by 3 A gives 3 values, U 5 by 3 and V^H 3 by 3.
    int min = ( A.Rows < A.Cols ? A.Rows : A.Cols );

    DoubleComplexMatrix leftVectors;
    DoubleComplexMatrix rightVectorsTrans; 

    // The clone's data block is handed to the kernel, so the caller's A is left untouched.
    DoubleComplexMatrix b = (DoubleComplexMatrix)A.Clone();
    singularValues_ = new DoubleVector(min);

    // 8 cases
    if ( computeLeftVectors && computeRightVectors && !computeFull )
    {
      // Job 'S' with the DC routine computes thin U and V^H together.
      char jobz = 'S';

      leftVectors = new DoubleComplexMatrix( A.Rows, min );
      rightVectorsTrans = new DoubleComplexMatrix( min, A.Cols );
        
      info_ = MatrixDotNetBlas.SVDFromGeneralDC( 
        (sbyte) jobz, 
        b.Rows, 
        b.Cols, 
        b.DataBlock, 
        b.Rows, 
        singularValues_.DataBlock, 
        leftVectors.DataBlock, 
        leftVectors.Rows, 
        rightVectorsTrans.DataBlock, 
        rightVectorsTrans.Rows 
      );
    }
    else if ( computeLeftVectors && !computeRightVectors && !computeFull )
    {
      // For wide matrices both bases are computed and V^H is then cleared to 0 by 0. Tall or
      // square matrices instead use jobvt 'N', so V^H is never formed.
      if ( rows_ < cols_ )
      {
        char jobz = 'S';

        leftVectors = new DoubleComplexMatrix( A.Rows, min);
        rightVectorsTrans = new DoubleComplexMatrix( min, A.Cols );

        info_ = MatrixDotNetBlas.SVDFromGeneralDC( 
          (sbyte) jobz, 
          b.Rows, 
          b.Cols, 
          b.DataBlock, 
          b.Rows, 
          singularValues_.DataBlock, 
          leftVectors.DataBlock, 
          leftVectors.Rows, 
          rightVectorsTrans.DataBlock, 
          rightVectorsTrans.Rows 
        );

        rightVectorsTrans.ResizeAndClear( 0, 0 );
      }
      else
      {
        char jobu = 'S';
        char jobvt = 'N';
        leftVectors = new DoubleComplexMatrix( A.Rows, min );
        // An empty matrix stands where no V^H is computed; its row count of 0 is passed as the
        // leading dimension.
        rightVectorsTrans = new DoubleComplexMatrix( 0, 0 );

        info_ = MatrixDotNetBlas.SVDFromGeneral( 
          (sbyte) jobu,
          (sbyte) jobvt,
          b.Rows, 
          b.Cols, 
          b.DataBlock, 
          b.Rows, 
          singularValues_.DataBlock, 
          leftVectors.DataBlock, 
          leftVectors.Rows, 
          rightVectorsTrans.DataBlock, 
          rightVectorsTrans.Rows 
        );
      }
    }
    else if ( !computeLeftVectors && computeRightVectors && !computeFull )
    {
      char jobu = 'N';
      char jobvt = 'S';
      leftVectors = new DoubleComplexMatrix( 0, 0 );
      rightVectorsTrans = new DoubleComplexMatrix( min, A.Cols );

      info_ = MatrixDotNetBlas.SVDFromGeneral( 
        (sbyte) jobu,
        (sbyte) jobvt,
        b.Rows, 
        b.Cols, 
        b.DataBlock, 
        b.Rows, 
        singularValues_.DataBlock, 
        leftVectors.DataBlock, 
        leftVectors.Rows, 
        rightVectorsTrans.DataBlock, 
        rightVectorsTrans.Rows 
      );
    }
    else if ( computeLeftVectors && computeRightVectors && computeFull )
    {
      // Job 'A' yields full square bases, U Rows by Rows and V^H Cols by Cols.
      char jobu = 'A';
      char jobvt = 'A';
      leftVectors = new DoubleComplexMatrix( A.Rows, A.Rows );
      rightVectorsTrans = new DoubleComplexMatrix( A.Cols, A.Cols );

      info_ = MatrixDotNetBlas.SVDFromGeneral( 
        (sbyte) jobu,
        (sbyte) jobvt,
        b.Rows, 
        b.Cols, 
        b.DataBlock, 
        b.Rows, 
        singularValues_.DataBlock, 
        leftVectors.DataBlock, 
        leftVectors.Rows, 
        rightVectorsTrans.DataBlock, 
        rightVectorsTrans.Rows 
      );
    }
    else if ( computeLeftVectors && !computeRightVectors && computeFull )
    {
      if ( rows_ < cols_ )
      {
        char jobz = 'A';
        leftVectors = new DoubleComplexMatrix( A.Rows, A.Rows );
        rightVectorsTrans = new DoubleComplexMatrix( A.Cols, A.Cols );

        info_ = MatrixDotNetBlas.SVDFromGeneralDC( 
          (sbyte) jobz, 
          b.Rows, 
          b.Cols, 
          b.DataBlock, 
          b.Rows, 
          singularValues_.DataBlock, 
          leftVectors.DataBlock, 
          leftVectors.Rows, 
          rightVectorsTrans.DataBlock, 
          rightVectorsTrans.Rows 
        );
 
        // As in the thin case, V^H is computed and then dropped, so only U remains.
        rightVectorsTrans.ResizeAndClear( 0, 0 );
      }
      else
      {
        char jobu = 'A';
        char jobvt = 'N';
        leftVectors = new DoubleComplexMatrix( A.Rows, A.Rows );
        rightVectorsTrans = new DoubleComplexMatrix( 0, 0 );

        info_ = MatrixDotNetBlas.SVDFromGeneral( 
          (sbyte) jobu,
          (sbyte) jobvt,
          b.Rows, 
          b.Cols, 
          b.DataBlock, 
          b.Rows, 
          singularValues_.DataBlock, 
          leftVectors.DataBlock, 
          leftVectors.Rows, 
          rightVectorsTrans.DataBlock, 
          rightVectorsTrans.Rows 
        );
      }
    }
    else if ( !computeLeftVectors && computeRightVectors && computeFull )
    {
      char jobu = 'N';
      char jobvt = 'A';
      leftVectors = new DoubleComplexMatrix( 0, 0 );
      rightVectorsTrans = new DoubleComplexMatrix( A.Cols, A.Cols );

      info_ = MatrixDotNetBlas.SVDFromGeneral( 
        (sbyte) jobu,
        (sbyte) jobvt,
        b.Rows, 
        b.Cols, 
        b.DataBlock, 
        b.Rows, 
        singularValues_.DataBlock, 
        leftVectors.DataBlock, 
        leftVectors.Rows, 
        rightVectorsTrans.DataBlock, 
        rightVectorsTrans.Rows 
      );
    }
    else if ( !(computeLeftVectors) && !(computeRightVectors) )
    {
      // Job 'N' computes values only; both bases stay 0 by 0.
      char jobz = 'N';
      leftVectors = new DoubleComplexMatrix( 0, 0 );
      rightVectorsTrans = new DoubleComplexMatrix( 0, 0 );

      info_ = MatrixDotNetBlas.SVDFromGeneralDC( 
        (sbyte) jobz, 
        b.Rows, 
        b.Cols, 
        b.DataBlock, 
        b.Rows, 
        singularValues_.DataBlock, 
        leftVectors.DataBlock, 
        leftVectors.Rows, 
        rightVectorsTrans.DataBlock, 
        rightVectorsTrans.Rows 
      );     
    }
    else
      throw new NMathException( 
        "Unrecoverable error in DoubleComplexSVDecomp Factor method." );

    // A negative code marks an illegal argument and throws. A positive code does not throw and is
    // reported through Fail.
    if ( info_ < 0 )
    {
      string msg = String.Format( 
        "Argument {0} in dgesdd/dgesvd had an illegal value.", -info_ );
      throw new NMathException( msg );
    }

    // Bases are stored only after the status check, but rows_, cols_, singularValues_ and info_
    // are already overwritten if it throws.
    leftVectors_ = leftVectors;
    // Turns V^H into V, so RightVector(i) returns the i-th right singular vector; an empty V^H
    // stays empty.
    rightVectors_ = rightVectorsTrans.ConjTranspose();
  }

  internal void Truncate( double tolerance, bool computeFull )
  {
    if ( tolerance <= 0 )
      return;

    // Stays -1 when no value falls below tolerance, which leaves everything unchanged.
    int i = -1;

    for ( int j=0; j<singularValues_.Length; j++ )
      if ( singularValues_[j] < tolerance ) { i = j; break; }

    if ( i >= 0 )
    {
      // Zeros from the first small value onward. For example, [5, 2, 1e-9] with tolerance 1e-6
      // gives i = 2, values [5, 2, 0] and Rank 2.
      singularValues_.Set( new Range( i, Position.End ), 0.0 );
      if ( !computeFull )
      {
        // Keeps the first i columns so U and V match the nonzero values. With computeFull the
        // square bases keep all their columns and only the values change.
        leftVectors_.Resize( leftVectors_.Rows, i );
        rightVectors_.Resize( rightVectors_.Rows, i );
      }
    }
  }

 private static LicenseChecker license = new LicenseChecker();
}

////////////////////////////////////////////////////////////////////////////////
} // namespace
