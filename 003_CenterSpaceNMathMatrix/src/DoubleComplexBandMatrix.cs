using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Representation for a general double complex band matrix.
  /// </summary>
  /// <remarks>
  /// The band is stored column by column in the LAPACK band layout: column j holds
  /// LowerBandwidth + UpperBandwidth + 1 slots, and element (i,j) of the band is in
  /// slot UpperBandwidth + i - j of that column. Each diagonal is then a strided
  /// slice of the data vector.
  /// </remarks>
  [Serializable]
  public class DoubleComplexBandMatrix
  {
    #region Constructors
    /// <summary>
    /// Creates a band matrix of the given size and bandwidths, with all elements zero.
    /// </summary>
    /// <param name="rows">The number of rows.</param>
    /// <param name="cols">The number of columns.</param>
    /// <param name="lowerBandwidth">The number of diagonals below the main diagonal.</param>
    /// <param name="upperBandwidth">The number of diagonals above the main diagonal.</param>
    /// <exception cref="InvalidArgumentException">
    /// Thrown if a dimension or a bandwidth is negative.
    /// </exception>
    public DoubleComplexBandMatrix(int rows, int cols, int lowerBandwidth, int upperBandwidth)
    {
      if (rows < 0 || cols < 0 || lowerBandwidth < 0 || upperBandwidth < 0)
        throw new InvalidArgumentException("Band matrix constructor: " +
          "negative dimension or bandwidth.");

      rows_ = rows;
      cols_ = cols;
      lowerBandwidth_ = lowerBandwidth;
      upperBandwidth_ = upperBandwidth;
      dataVector_ = new DoubleComplexVector((lowerBandwidth + upperBandwidth + 1)*cols);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Returns the number of rows in the matrix.
    /// </summary>
    public int Rows { get { return rows_; } }

    /// <summary>
    /// Returns the number of columns in the matrix.
    /// </summary>
    public int Cols { get { return cols_; } }

    /// <summary>
    /// Returns the number of diagonals below the main diagonal.
    /// </summary>
    public int LowerBandwidth { get { return lowerBandwidth_; } }

    /// <summary>
    /// Returns the number of diagonals above the main diagonal.
    /// </summary>
    public int UpperBandwidth { get { return upperBandwidth_; } }
    #endregion

    #region Public member functions
    /// <summary>
    /// Returns the diagonal at the given offset position in the matrix as a 
    /// vector (can be modified).  The leading diagonal of the matrix can be
    /// accessed with the parameter 0, lower diagonals with negative values, 
    /// and upper diagonals with positive values.
    /// </summary>
    /// <remarks>
    /// A diagonal outside the band comes back as a new zero vector, so writing to it
    /// does not change the matrix.
    /// </remarks>
    public DoubleComplexVector Diagonal(int k)
    {
      // Upper diagonal k holds (i,i+k), lower diagonal k holds (i-k,i); a diagonal beyond the
      // matrix is empty.
      int length = (k >= 0) ? Math.Min(rows_, cols_ - k) : Math.Min(cols_, rows_ + k);
      if (length < 0)
        length = 0;

      if (k > upperBandwidth_ || -k > lowerBandwidth_ || length == 0)
        return new DoubleComplexVector(length);

      // Element (i,j) is in slot (ub + i - j) + j*ld, so diagonal k starts at slot ub - k of
      // column max(k,0) and steps one column (ld slots) per element.
      int ld = lowerBandwidth_ + upperBandwidth_ + 1;
      return dataVector_[new Slice(upperBandwidth_ - k + Math.Max(k, 0)*ld, length, ld)];
    }
    #endregion

    #region Implementation
    private int rows_;
    private int cols_;
    private int lowerBandwidth_;
    private int upperBandwidth_;
    private DoubleComplexVector dataVector_;

    private static LicenseChecker license = new LicenseChecker();
    #endregion
  }
}
