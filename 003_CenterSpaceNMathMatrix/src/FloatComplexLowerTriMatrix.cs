using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  ///  Dense row-oriented lower triangular float complex matrix.
  /// </summary> 
  /// <remarks> 
  /// <para>
  /// The lower triangular matrix is backed by a one-dimensional vector with the 
  /// rows of the lower triangular part stored in sequence (<i>row-major</i> 
  /// packed order). Element (r,c), c &lt;= r, is at position r*(r+1)/2 + c.
  /// </para>
  /// </remarks>  
  /// 
  /// <seealso cref="FloatComplexUpperTriMatrix"/>
  /// <seealso cref="DoubleComplexLowerTriMatrix"/>
  [Serializable]
  public class FloatComplexLowerTriMatrix
  {
    #region Private implementation

    /// <value> 
    /// packed data
    /// </value>

    private FloatComplexVector dataVector_;

    /// <value> 
    /// dimension of square matrix
    /// </value>
    
    private int order_;

    private static LicenseChecker license = new LicenseChecker();
    #endregion

    #region Construction

    /// <summary> 
    /// Create a lower triangular float complex matrix with the specified order,
    /// with all elements zero.
    /// </summary> 
    /// <param name="order"> 
    /// dimension of square lower triangular matrix 
    /// </param> 
    public FloatComplexLowerTriMatrix(int order)
    {
      // Packed length is order*(order+1)/2.
      order_ = order;
      dataVector_ = new FloatComplexVector( order_*(order_ + 1)/2 );
    }

    /// <summary>
    /// Takes the vector and order without any length check, so every caller must pass a vector of
    /// at least order*(order+1)/2 elements. The vector is shared, not copied.
    /// </summary>
    internal FloatComplexLowerTriMatrix(FloatComplexVector data, int order, bool check)
    {
        dataVector_ = data;
        order_ = order;
    }
    #endregion

    #region Properties

    /// <value> Number of rows in the triangular matrix </value>
    public int Rows
    {
      get { return order_; }
    }

    /// <value> FloatComplexVector item used to hold the packed data. </value> 
    public FloatComplexVector DataVector
    {
      get { return dataVector_; }
    }
    #endregion
  }
}
