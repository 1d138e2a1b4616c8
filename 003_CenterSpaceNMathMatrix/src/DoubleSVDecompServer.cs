using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using CenterSpace.NMath.Core;

#pragma warning disable 1591

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Singular value decomposition server providing several methods for
  /// constructing singular value decompositions.
  /// </summary>
  [Serializable]
  public class DoubleSVDecompServer: ICloneable, ISerializable
  {
    private const string ComputeLeftVectorsName = "ComputeLeftVectors";
    private const string ComputeRightVectorsName = "ComputeRightVectors";
    private const string ComputeFullName = "ComputeFull";
    private const string ToleranceName = "Tolerance";
    #region Static License Check

    static LicenseChecker license = new LicenseChecker();

    #endregion


    #region Protected Instance Fields

    /// <summary>
    /// Defaults give both sides economy-sized, with no truncation.
    /// </summary>
    private bool computeLeftVectors_ = true;
    private bool computeRightVectors_ = true;
    private bool computeFull_ = false;
    /// <summary>
    /// Any value at or below zero disables truncation in GetDecomp.
    /// </summary>
    private double tolerance_ = -1;
    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public DoubleSVDecompServer()
    {
    }
    #endregion

    #region ISerializable members and constructor
    /// <summary>
    /// Constructor for deserializing a singular value decomposition server.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public DoubleSVDecompServer( SerializationInfo si, StreamingContext ctx )
    {
      // Values are read by name and must match the names written in GetObjectData.
      computeLeftVectors_ = si.GetBoolean(ComputeLeftVectorsName);
      computeRightVectors_ = si.GetBoolean(ComputeRightVectorsName);
      computeFull_ = si.GetBoolean(ComputeFullName);
      tolerance_ = si.GetDouble(ToleranceName);
    }

    /// <summary>
    /// Serializes the singular value decomposition server.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue(ComputeLeftVectorsName, computeLeftVectors_);
      si.AddValue(ComputeRightVectorsName, computeRightVectors_);
      si.AddValue(ComputeFullName, computeFull_);
      si.AddValue(ToleranceName, tolerance_);
    }
    #endregion


    #region Public Properties
    /// <summary>
    /// Returns singular vectors computed indicator.
    /// </summary>
    public bool ComputeLeftVectors
    {
      get { return computeLeftVectors_; }
      set { computeLeftVectors_ = value; }
    }
    /// <summary>
    /// Gets singular vectors computed indicator.
    /// </summary>
    public bool ComputeRightVectors
    {
      get { return computeRightVectors_; }
      set { computeRightVectors_ = value; }
    }

    /// <summary>
    /// If true computes the full square left and right singular vectors matrices.
    /// </summary>
    public bool ComputeFull
    {
      get { return computeFull_; }
      set { computeFull_ = value; }
    }

    /// <summary>
    /// If greater than 0 singular vectors below this value are truncated.
    /// </summary>
    public double Tolerance
    {
      get { return tolerance_; }
      set { tolerance_ = value; }
    }
    #endregion

    #region Factorizing methods

    /// <summary>
    /// "Gets" the singular value decomposition.
    /// </summary>
    /// <param name="A">Matrix to factor.</param>
    public DoubleSVDecomp GetDecomp( DoubleMatrix A )
    {
      // Settings are read at call time, so changing a property affects only later decompositions,
      // never ones already returned.
      DoubleSVDecomp decomp = new DoubleSVDecomp(A, computeLeftVectors_,
        computeRightVectors_, computeFull_);
      // Truncation runs after factoring and receives computeFull_. In full mode the singular
      // values are zeroed but the square vector matrices are not resized.
      if (tolerance_ > 0)
        decomp.Truncate(tolerance_, computeFull_);

      return decomp;
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Creates a deep copy of this singular value decomposition server.
    /// </summary>
    /// <remarks>
    /// <p>Satisfies the <c>ICloneable</c> contract.</p>
    /// </remarks>
    public object Clone()
    {
      // All fields are value types, so copying them gives an independent server.
      DoubleSVDecompServer copy = new DoubleSVDecompServer();
      copy.computeLeftVectors_ = computeLeftVectors_;
      copy.computeRightVectors_ = computeRightVectors_;
      copy.computeFull_ = computeFull_;
      copy.tolerance_ = tolerance_;
      return copy;
    }

    #endregion

  }
}
#pragma warning restore 1591
