using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Representation for a float complex tridiagonal matrix.
  /// </summary>
  [Serializable()]
  public class FloatComplexTriDiagMatrix
  {
    #region Constructors
    /// <summary>
    /// Creates a tridiagonal matrix of a given size, with all elements zero.
    /// </summary>
    /// <param name="rows">The response will have this many rows.</param>
    /// <param name="cols">The response will have this many columns.</param>
    /// <exception cref="InvalidArgumentException">
    /// Thrown if number of rows is less than three.
    /// </exception>
    public FloatComplexTriDiagMatrix(int rows, int cols)
    {
      if (rows < 3)
        throw new InvalidArgumentException("Tridiagonal matrix constructor: " +
          "number of rows is less than 3."); 

      rows_ = rows;
      cols_ = cols;
      // Storage is column-major with three slots per column. Slot 3c holds (c-1,c), slot 3c+1
      // holds (c,c) and slot 3c+2 holds (c+1,c). Slot 0 is never used.
      dataVector_ = new FloatComplexVector(cols_*3);
    }
    #endregion

    #region Accessor and modifier methods
    /// <summary>
    /// Returns the number of rows in the matrix.
    /// </summary>
    public int Rows { get { return rows_; } }

    /// <summary>
    /// Returns the number of columns in the matrix.
    /// </summary>
    public int Cols { get { return cols_; } }

    /// <summary>
    /// Returns the diagonal at the given offset position in the matrix as a 
    /// vector (can be modified).  The leading diagonal of the matrix can be
    /// accessed with the parameter 0, lower diagonals with negative values, 
    /// and upper diagonals with positive values.
    /// </summary>
    /// <remarks>
    /// A diagonal beyond the three stored ones comes back as a new zero vector, so
    /// writing to it does not change the matrix.
    /// </remarks>
    public FloatComplexVector Diagonal(int k)
    {
      int start;
      int length;

      if (k >= 0) 
      {
        if (k > cols_ - 1) 
        {
          string s = string.Format("Tridiagonal matrix: diagonal {0} " + 
            "exceeds the number of columns {1}", k, cols_);
          throw new System.IndexOutOfRangeException(s);
        }

        length = (rows_ < cols_ - k) ? rows_ : cols_ - k;
        if (k > 1) 
          return new FloatComplexVector(length);

        // The main diagonal starts at slot 1 and the superdiagonal at slot 3, each with stride 3.
        start = (k == 0) ? 1 : 3;
      } 
      else 
      { 
        if (-k > rows_ - 1) 
        {
          string s = string.Format("Tridiagonal matrix: diagonal {0} " +
            "exceeds the number of rows {1}", k, rows_);
          throw new System.IndexOutOfRangeException(s);
        }

        length = (cols_ < rows_ + k) ? cols_ : rows_ + k;
        if (-k > 1) 
          return new FloatComplexVector(length);

        // The subdiagonal starts at slot 2, the slot of element (1,0).
        start = 2;
      }

      // The slice is a view, so writing to the returned vector changes this matrix.
      return dataVector_[new Slice(start, length, 3)];
    }

    /// <summary>
    /// Returns the diagonal at the zero offset position in the matrix as 
    /// vector (can be modified).  
    /// </summary>
    public FloatComplexVector Diagonal()
    {
      return Diagonal(0); 
    }
    #endregion

    #region Implementation
    private int rows_;
    private int cols_;
    private FloatComplexVector dataVector_;

    private static LicenseChecker license = new LicenseChecker();
    #endregion
  }
}
