namespace CenterSpace.NMath.Matrix
{

using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Defines the default behavior for singular value decomposition
/// calculations for double complex matrices.
/// </summary>
/// 
/// <seealso cref="DoubleComplexSVDecomp">
/// DoubleComplexSVDecomp
/// </seealso>
/// 
/// <remarks>
/// <para>
/// This server class defines settings that determine the default behavior
/// singular value decompositions. Call the
/// <see cref="GetDecomp(DoubleComplexMatrix)">GetDecomp</see> method to
/// get a new <see cref="DoubleComplexSVDecomp"/> object representing the
/// singular value decomposition.
/// </para>
/// <para>
/// <b>Serializable:</b>
/// This class supports <see href="http://www.codeproject.com/dotnet/objectxmlserialization.asp" target="_blank">XML Serialization</see> <b>and</b> the .NET binary serialization using <see cref="System.Runtime.Serialization.ISerializable"/>.
/// </para>
/// 
/// </remarks>
/// 
[Serializable]
public class DoubleComplexSVDecompServer : ICloneable, ISerializable
{
  /// <summary>
  /// Serialization keys that must stay stable so previously stored servers can still be read back.
  /// </summary>
  private const string ComputeLeftVectorsName  = "ComputeLeftVectors";
  private const string ComputeRightVectorsName = "ComputeRightVectors";
  private const string ComputeFullName = "ComputeFull";
  private const string ToleranceName  = "Tolerance";

  /// <summary>
  /// Defaults give reduced left and right vectors with no truncation, because a tolerance of -1 is
  /// never above zero.
  /// </summary>
  private bool computeLeftVectors_ = true;
  private bool computeRightVectors_ = true;
  private bool computeFull_ = false;
  private double tolerance_ = -1.0;

  /// <summary>
  /// Creates a server with default settings.
  /// </summary>
  /// 
  public DoubleComplexSVDecompServer()
  {
  }

  /// <summary>
  /// Creates a server from serialized data.
  /// </summary>
  /// 
  /// <param name="si">a the serialization information store, which
  /// contains the object's state.</param> 
  /// <param name="ctx">the serialization streaming context.</param> 
  /// 
  public DoubleComplexSVDecompServer( SerializationInfo si, StreamingContext ctx )
  {
    computeLeftVectors_ = si.GetBoolean( ComputeLeftVectorsName );
    computeRightVectors_ = si.GetBoolean( ComputeRightVectorsName );
    computeFull_ = si.GetBoolean( ComputeFullName );
    tolerance_ = si.GetDouble( ToleranceName );
  }

  public bool ComputeLeftVectors
  {
    get { return computeLeftVectors_; }
    set { computeLeftVectors_ = value; }
  }

  public bool ComputeRightVectors
  {
    get { return computeRightVectors_; }
    set { computeRightVectors_ = value; }
  }

  public bool ComputeFull
  {
    get { return computeFull_; }
    set { computeFull_ = value; }
  }

  public double Tolerance
  {
    get { return tolerance_; }
    set { tolerance_ = value; }
  }

  /// <summary>
  /// Each call factors A anew with the current settings; later changes to the settings do not alter
  /// decompositions already returned.
  /// </summary>
  public DoubleComplexSVDecomp GetDecomp( DoubleComplexMatrix A )
  {
    DoubleComplexSVDecomp decomp = new DoubleComplexSVDecomp( 
      A, computeLeftVectors_, computeRightVectors_, computeFull_ );

    // Truncation in full mode zeroes small singular values but keeps the vector matrices square.
    if ( tolerance_ > 0 )
      decomp.Truncate( tolerance_, computeFull_ );	

    return decomp;
  }

  public object Clone() 
  {
    DoubleComplexSVDecompServer server = new DoubleComplexSVDecompServer();

    server.computeLeftVectors_ = computeLeftVectors_;
    server.computeRightVectors_ = computeRightVectors_;
    server.computeFull_ = computeFull_;
    server.tolerance_ = tolerance_;

    return server;
  }

  public void GetObjectData( SerializationInfo si, StreamingContext ctx )
  {
    si.AddValue( ComputeLeftVectorsName, computeLeftVectors_ );
    si.AddValue( ComputeRightVectorsName, computeRightVectors_ );
    si.AddValue( ComputeFullName, computeFull_ );
    si.AddValue( ToleranceName, tolerance_ );
  }

 private static LicenseChecker license = new LicenseChecker();
}


////////////////////////////////////////////////////////////////////////////////
} // namespace
