using System;
using System.Text;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Representation for a double tridiagonal matrix.
  /// </summary>
  [Serializable()]
  public class DoubleTriDiagMatrix : ICloneable, ISerializable
  {
    #region Constructors
    /// <summary>
    /// Creates a tridiagonal matrix of a given size. 
    /// </summary>
    /// <param name="rows">The response will have this many rows.</param>
    /// <param name="cols">The response will have this many columns.</param>
    /// <exception cref="InvalidArgumentException">
    /// Thrown if number of rows is less than three.
    /// </exception>
    public DoubleTriDiagMatrix(int rows, int cols)
    {
      // The storage is three slots per column, indexed by DataIndex. At least three rows are
      // required.
      if (rows < 3)
        throw new InvalidArgumentException("Tridiagonal matrix constructor: " +
          "number of rows is less than 3."); 

      rows_ = rows;
      cols_ = cols;
      // Storage is column-major with three slots per column. Slot 3c holds (c-1,c), slot 3c+1
      // holds (c,c) and slot 3c+2 holds (c+1,c). Slot 0 is never used.
      dataVector_ = new DoubleVector(cols_*3);
    }

    /// <summary>
    /// Creates a tridiagonal matrix using the given data vector. 
    /// </summary>
    /// <remarks>
    /// This constructor is useful when one wants to create several tridiagonal
    /// matrices backed by a single data vector.
    /// </remarks>
    /// <param name="data">
    /// The vector data source is used to back the matrix.
    /// </param>
    /// <param name="rows">The response will have this many rows.</param>
    /// <param name="cols">The response will have this many columns.</param>
    /// <exception cref="InvalidArgumentException">
    /// Thrown if number of rows is less than three or if the size of the data
    /// vector is to small.
    /// </exception>
    public DoubleTriDiagMatrix(DoubleVector data, int rows, int cols)
    {
      if (rows < 3)
        throw new InvalidArgumentException("Tridiagonal matrix constructor: " +
          "number of rows is less 3.");

      // The vector is used directly, not copied, so several matrices can share it. Writes through
      // any of them are visible in all.
      if (data.Length < cols*3)
        throw new InvalidArgumentException("Tridiagonal matrix constructor: " +
          "data vector has too few elements.");

      rows_ = rows;
      cols_ = cols;
      dataVector_ = data;
    }

    /// <summary>
    /// Creates a tridiagonal matrix using the diagonals of the general 
    /// DoubleMatrix A.
    /// </summary>
    /// <param name="A">Create the tridiagonal matrix using the diagonals of A.</param>
    /// <exception cref="InvalidArgumentException">
    /// Thrown if the number of rows is less than three.
    /// </exception>
    public DoubleTriDiagMatrix(DoubleMatrix A)
    {
      if (A.Rows < 3)
        throw new InvalidArgumentException("Tridiagonal matrix constructor: " +
          "number of rows is less 3."); 

      rows_ = A.Rows;
      cols_ = A.Cols;
      dataVector_ = new DoubleVector(3*cols_);

      // Only the three central diagonals of A are copied. Everything outside the band is dropped.
      for (int i = -1; i <= 1; i++) 
      {
        Slice diagSlice = DiagonalSlice(i);
        dataVector_[diagSlice] = A.Diagonal(i);
      }
    }

    /// <summary>
    /// Creates a tridiagonal matrix using the diagonals of the general 
    /// DoubleBandMatrix A.
    /// </summary>
    /// <param name="A">Create the tridiagonal matrix using the diagonals of A.</param>
    /// <exception cref="InvalidArgumentException">
    /// Thrown if the number of rows is less than three.
    /// </exception>
    public DoubleTriDiagMatrix(DoubleBandMatrix A)
    {
      if (A.Rows < 3)
        throw new InvalidArgumentException("Tridiagonal matrix constructor: " +
          "number of rows is less 3."); 
      
      rows_ = A.Rows;
      cols_ = A.Cols;
      dataVector_ = new DoubleVector(3*cols_);

      for (int i = -1; i <= 1; i++) 
      {
        Slice diagSlice = DiagonalSlice(i);
        dataVector_[diagSlice] = A.Diagonal(i);
      }
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    public DoubleTriDiagMatrix(SerializationInfo si, StreamingContext ctx)
    {
      rows_ = (int)si.GetValue(RowsName, typeof(int));
      cols_ = (int)si.GetValue(ColsName, typeof(int));
      // The data vector reads its own entries from the same SerializationInfo that GetObjectData
      // filled.
      dataVector_ = new DoubleVector(si, ctx);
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
    /// Returns the underlying data vector.
    /// </summary>
    public DoubleVector DataVector { get { return dataVector_; } }

    /// <summary>
    /// Accesses the (<paramref name="row"/>, <paramref name="col"/>) 
    /// matrix element.
    /// </summary>
    public double this[int row, int col] 
    { 
      get
      { 
        if (row >= rows_ || col >= cols_)
        {
          string s = string.Format("Tridiagonal matrix indexer: ({0},{1}) " +
            "is out of bounds.", row, col);
          throw new IndexOutOfRangeException(s);
        }

        // Elements off the three stored diagonals always read as zero.
        if (col - row <= 1 && row - col <= 1) 
          return dataVector_[DataIndex(row, col)];
        return 0.0;
      } 
      set  
      { 
        if (row >= rows_ || col >= cols_)
        {
          string s = string.Format("Tridiagonal matrix indexer: ({0},{1}) " +
            "is out of bounds.", row, col);
          throw new IndexOutOfRangeException(s);
        }

        // An element outside the band may only be set to zero. Writing zero there is accepted
        // silently.
        if (col - row > 1 || row - col > 1)
        {
          if (value != 0)
          { 
            string s = string.Format("Tridiagonal matrix indexer: ({0},{1}) "+
              "is non-modifiable.", row, col);
            throw new NonModifiableElementException(s);
          }
        }
        else 
          dataVector_[DataIndex(row, col)] = value;
      } 
    }

    #endregion

    #region Public member functions

    #region Object members

    public object Clone()
    { 
      // Passing a cloned vector makes the copy independent. ShallowCopy shares the vector instead.
      return new DoubleTriDiagMatrix((DoubleVector)dataVector_.Clone(), rows_, cols_);
    }

    /// <summary>
    /// Returns a new instance of a tridiagonal matrix backed by the same data
    /// vector as this one. 
    /// </summary>
    public DoubleTriDiagMatrix ShallowCopy()
    {
      return new DoubleTriDiagMatrix(dataVector_, rows_, cols_);
    }

    /// <summary>
    /// Clones the data vector used by the tridiagonal matrix. 
    /// </summary>
    /// <remarks>
    /// This is useful after a shallow copy of the matrix has been made.
    /// </remarks>
    public void DeepenThisCopy()
    {
      dataVector_ = (DoubleVector)dataVector_.Clone();
    }

    public DoubleTriDiagMatrix LeadingSubmatrix(int k)
    {
        // Columns 0 to k-1 occupy the first 3k slots, so the submatrix is a view over the same
        // data. k must be at least 3 for the constructor. Slot 3k-1 holds the element below the
        // submatrix and is shared but never read as part of it.
        DoubleVector newData = dataVector_[new Slice(0, k * 3)];

        return new DoubleTriDiagMatrix(newData, k, k);
    }

    /// <summary>
    /// Default string conversion.
    /// </summary>
    public override string ToString() { return FormatMatrix(false, null); }

    /// <summary>
    /// String conversion using the specified format.
    /// </summary>
    public string ToString(string formatString)
    {
      return FormatMatrix(true, formatString);
    }

    /// <summary>
    /// Returns true if the given object is a tridiagonal matrix equal to this one.
    /// </summary>
    public override bool Equals(Object o)
    {
      // An exact type match is required, so a subclass never equals this class.
      if(o == null || o.GetType() != this.GetType()) 
        return false;

      DoubleTriDiagMatrix A = (DoubleTriDiagMatrix)o;
      if (A.rows_ != rows_ || A.cols_ != cols_) 
        return false;

      // Only the three stored diagonals and the dimensions are compared. Everything else is zero
      // by construction.
      for (int i = -1; i <= 1; i++) 
        if (this.Diagonal(i) != A.Diagonal(i))
          return false;

      return true;
    }

    /// <summary>
    /// Hash function for this particular type.
    /// </summary>
    public override int GetHashCode() 
    {
      // The hash combines the same data that Equals compares, so equal matrices hash alike.
      int hashCode = 0;
      for (int i = -1; i <= 1; i++) 
        hashCode ^= this.Diagonal(i).GetHashCode();
      hashCode ^= rows_;
      hashCode ^= cols_;

      return hashCode;
    }
    #endregion

    #region Other

    /// <summary>
    /// Returns the diagonal at the given offset position in the matrix as a 
    /// vector (can be modified).  The leading diagonal of the matrix can be
    /// accessed with the parameter 0, lower diagonals with negative values, 
    /// and upper diagonals with positive values.
    /// </summary>
    public DoubleVector Diagonal(int k)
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

        // The length is min(rows, cols-k). For example, 5x5 with k = 1 gives 4.
        length = (rows_ < cols_ - k) ? rows_ : cols_ - k;

        // Diagonals beyond the band come back as new zero vectors. Writing to them does not change
        // the matrix.
        if (k > 1) 
          return new DoubleVector(length);

        // The start slots follow DataIndex: 1 for the main diagonal and 3 for the superdiagonal.
        // Each has stride 3.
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

        // The length is min(cols, rows+k). For example, 5x5 with k = -1 gives 4.
        length = (cols_ < rows_ + k) ? cols_ : rows_ + k;

        if (-k > 1) 
          return new DoubleVector(length);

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
    public DoubleVector Diagonal()
    {
      return Diagonal(0); 
    }

    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      // Rows and cols are written beside the data vector's own entries in the same
      // SerializationInfo.
      si.AddValue(RowsName, rows_, rows_.GetType());
      si.AddValue(ColsName, cols_, cols_.GetType());
      dataVector_.GetObjectData(si, ctx);
    }

    /// <summary>
    /// Transposes the matrix (non-destructive).
    /// </summary>
    /// <returns>The transpose of the matrix.</returns>
    public DoubleTriDiagMatrix Transpose()
    {
      // The result has swapped dimensions. Each diagonal k of this matrix becomes diagonal -k of
      // the result.
      DoubleTriDiagMatrix B = new DoubleTriDiagMatrix(cols_, rows_);
      Slice s = Slice.All;

      for (int i = -1; i <= 1; i++)
        B.Diagonal(-i)[s] = this.Diagonal(i); 

      return B;
    }

    /// <summary>
    /// Resize a tridiagonal matrix. 
    /// </summary>
    /// <remarks>
    /// Any diagonal elements falling outside the range of the resized matrix
    /// are discarded, and diagonal elements inside the range of the resized
    /// matrix retain their original value.
    /// </remarks>
    /// <param name="rows">Resize to this many rows.</param>
    /// <param name="cols">Resize to this many columns.</param>
    public void Resize(int rows, int cols)
    {
      // The new matrix starts zeroed and is subject to the three-row minimum.
      DoubleTriDiagMatrix newMatrix = new DoubleTriDiagMatrix(rows, cols);
      Slice s = new Slice(0, 1);
      Slice all = Slice.All;
      for (int i = -1; i <= 1; i++)
      { 
          DoubleVector newDiag = newMatrix.Diagonal(i);
          DoubleVector oldDiag = this.Diagonal(i);
        
          // The leading min(old, new) entries of each diagonal are copied. Entries beyond are
          // either dropped or left at zero.
          if (newDiag.Length <= oldDiag.Length) 
          {
            s.Set(0, newDiag.Length, 1);
            newDiag[all] = oldDiag[s];
          }
          else 
          {
            s.Set(0, oldDiag.Length, 1);
            newDiag[s] = oldDiag[all];
          }
      }

      // The data vector is replaced, so any matrix sharing the old vector no longer sees this
      // one's changes.
      dataVector_ = newMatrix.dataVector_;
      rows_ = rows;
      cols_ = cols;
    }

    #endregion
    
    #endregion

    #region Implementation

    private const string RowsName = "Rows";
    private const string ColsName = "Cols";

    private int rows_;
    private int cols_;
    private DoubleVector dataVector_;

    private static LicenseChecker license = new LicenseChecker();

    private string FormatMatrix(bool useFormatString, string formatString)
    {
      double d = 0;

      StringBuilder buf = new StringBuilder();
      string s = string.Format("{0}x{1} [ ", rows_, cols_);
      buf.Append(s);

      for (int r = 0; r < rows_; r++) 
      {
        for (int c = 0; c < cols_; c++) 
        {
          // Positions outside the band print as zero without touching storage.
          if (c - r > 1 || r - c > 1) 
            if (useFormatString)
              buf.Append(d.ToString(formatString));
            else
              buf.Append(d);
          else 
            if (useFormatString)
              buf.Append(dataVector_[DataIndex(r, c)].ToString(formatString));
            else
              buf.Append(dataVector_[DataIndex(r, c)]);

          buf.Append(' ');

          // An extra space separates rows in the flat output.
          if (c == cols_ - 1 && r < rows_ - 1) 
            buf.Append(' ');
        }
      }

      buf.Append(']');
      return buf.ToString();
    }

    private int DataIndex(int r, int c)
    { 
      // This maps (r,c) in the band to slot 2c+r+1. For example, (2,1) maps to slot 5, which is
      // 3*1+2, the subdiagonal slot of column 1.
      return 2*c + r + 1; 
    }

    private bool CheckSize(int r, int c)
    { 
      return rows_ == r && cols_ == c; 
    }

    /// <summary>
    /// This is the same start and stride layout as Diagonal, but it throws for offsets beyond ±1
    /// instead of returning zeros. The constructors use it to fill storage.
    /// </summary>
    private Slice DiagonalSlice(int k)
    {
      int start, length;

      if (k >= 0) 
      {
        if (k > 1) 
        {
          string s = string.Format("Tridiagonal matrix: diagonal {0} " +
            "exceeds the number of diagonals {1}", k, cols_);
          throw new System.IndexOutOfRangeException(s);
        }

        length = rows_ < cols_ - k ? rows_ : cols_ - k;
        start = (k == 0) ? 1 : 3;
      } 
      else 
      { 
        if (-k > 1) 
        {
          string s = string.Format("Tridiagonal matrix: diagonal slice {0} "
            + "exceeds the number of diagonals {1}", k, rows_);
          throw new System.IndexOutOfRangeException(s);
        }

        length = cols_ < rows_ + k ? cols_ : rows_ + k;
        start = 2;
      }

      return new Slice(start, length, 3);
    }
    #endregion

    #region Static methods

    public static DoubleTriDiagMatrix Negate(DoubleTriDiagMatrix A)
      { return -A; }
    public static DoubleTriDiagMatrix Add(DoubleTriDiagMatrix A,
      DoubleTriDiagMatrix B) { return A + B; }
    public static DoubleTriDiagMatrix Add(double a,
      DoubleTriDiagMatrix A) { return a + A; }
    public static DoubleTriDiagMatrix Add(DoubleTriDiagMatrix A,
      double a) { return A + a; }
    public static DoubleTriDiagMatrix Subtract(DoubleTriDiagMatrix A,
      DoubleTriDiagMatrix B) { return A - B; }
    public static DoubleTriDiagMatrix Subtract(double a,
      DoubleTriDiagMatrix A) { return a - A; }
    public static DoubleTriDiagMatrix Subtract(DoubleTriDiagMatrix A,
      double a) { return A - a; }
    public static DoubleTriDiagMatrix Multiply(DoubleTriDiagMatrix A,
      DoubleTriDiagMatrix B) { return A * B; }
    public static DoubleTriDiagMatrix Multiply(double a,
      DoubleTriDiagMatrix A) { return a * A; }
    public static DoubleTriDiagMatrix Multiply(DoubleTriDiagMatrix A,
      double a) { return A * a; }
    public static DoubleTriDiagMatrix Divide(DoubleTriDiagMatrix A,
      DoubleTriDiagMatrix B) { return A / B; }
    public static DoubleTriDiagMatrix Divide(double a,
      DoubleTriDiagMatrix A) { return a / A; }
    public static DoubleTriDiagMatrix Divide(DoubleTriDiagMatrix A,
      double a) { return A / a; }

    #endregion

    #region Operators
    public static implicit operator DoubleTriDiagMatrix(FloatTriDiagMatrix A)
    {
        return new DoubleTriDiagMatrix((DoubleVector)A.DataVector, A.Rows, A.Cols);
    }
    public static DoubleTriDiagMatrix operator+(DoubleTriDiagMatrix A)
    { return A; }

    public static DoubleTriDiagMatrix operator-(DoubleTriDiagMatrix A)
    {
      // The result is built fresh through the indexer, touching only in-band positions.
      DoubleTriDiagMatrix B = new DoubleTriDiagMatrix(A.Rows, A.Cols);
      for (int i = 0; i < A.Rows; i++) 
        for (int j = 0; j < A.Cols; j++) 
          if (j - i <= 1 && i - j <= 1) 
            B[i, j] = -A[i, j];

      return B;
    }

    public static bool operator==(DoubleTriDiagMatrix A,
      DoubleTriDiagMatrix B)
    {
      // The casts to object avoid recursing into this operator when checking for null.
      if ((object)A == null)
        return (object)B == null;
      else
        return A.Equals(B);
    }
    public static bool operator!=(DoubleTriDiagMatrix A,
      DoubleTriDiagMatrix B) { return !(A == B); }

    public static DoubleTriDiagMatrix operator+(DoubleTriDiagMatrix A,
      DoubleTriDiagMatrix B)
    {
      if (!A.CheckSize(B.rows_, B.cols_)) 
        throw new MismatchedSizeException("Adding tridiagonal matrices", 
          A.rows_, A.cols_, B.rows_, B.cols_); 

      // Results are new matrices. The diagonals are combined element by element, and the output
      // diagonals are views into C.
      DoubleTriDiagMatrix C = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Add(A.Diagonal(i), B.Diagonal(i), C.Diagonal(i));

      return C;
    }

    public static DoubleTriDiagMatrix operator+(double a, DoubleTriDiagMatrix A)
    {
      // The scalar is applied only to the stored diagonals. Positions outside the band stay zero.
      DoubleTriDiagMatrix B = new DoubleTriDiagMatrix(A.rows_, A.cols_);
 
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Add(a, A.Diagonal(i), B.Diagonal(i));

      return B;
    }

    public static DoubleTriDiagMatrix operator+(DoubleTriDiagMatrix A, 
      double a) { return a + A; }

    public static DoubleTriDiagMatrix operator-(DoubleTriDiagMatrix A,
      DoubleTriDiagMatrix B)
    {
      if (!A.CheckSize(B.rows_, B.cols_)) 
        throw new MismatchedSizeException("Subtracting tridiagonal matrices", 
          A.rows_, A.cols_, B.rows_, B.cols_); 

      DoubleTriDiagMatrix C = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Subtract(A.Diagonal(i), B.Diagonal(i), C.Diagonal(i));

      return C;
    }

    public static DoubleTriDiagMatrix operator-(double a, DoubleTriDiagMatrix A)
    {
      DoubleTriDiagMatrix B = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Subtract(a, A.Diagonal(i), B.Diagonal(i));

      return B;
    }

    public static DoubleTriDiagMatrix operator-(DoubleTriDiagMatrix A, double a)
    {
      DoubleTriDiagMatrix B = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Subtract(A.Diagonal(i), a, B.Diagonal(i));

      return B;
    }

    public static DoubleTriDiagMatrix operator*(DoubleTriDiagMatrix A, 
      DoubleTriDiagMatrix B)
    {
      if (!A.CheckSize(B.rows_, B.cols_)) 
        throw new MismatchedSizeException("Multiplying tridiagonal matrices", 
          A.rows_, A.cols_, B.rows_, B.cols_); 

      DoubleTriDiagMatrix C = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Multiply(A.Diagonal(i), B.Diagonal(i), C.Diagonal(i));

      return C;
    }

    public static DoubleTriDiagMatrix operator*(double a, DoubleTriDiagMatrix A)
    {
      DoubleTriDiagMatrix B = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Multiply(a, A.Diagonal(i), B.Diagonal(i));

      return B;
    }

    public static DoubleTriDiagMatrix operator*(DoubleTriDiagMatrix A, double a)
      { return a * A; }

    public static DoubleTriDiagMatrix operator/(DoubleTriDiagMatrix A, 
      DoubleTriDiagMatrix B) 
    {
      if (!A.CheckSize(B.rows_, B.cols_)) 
        throw new MismatchedSizeException("Dividing tridiagonal matrices", 
          A.rows_, A.cols_, B.rows_, B.cols_); 

      DoubleTriDiagMatrix C = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Divide(A.Diagonal(i), B.Diagonal(i), C.Diagonal(i));

      return C;
    }

    public static DoubleTriDiagMatrix operator/(double a, DoubleTriDiagMatrix A)
    {
      DoubleTriDiagMatrix B = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Divide(a, A.Diagonal(i), B.Diagonal(i));

      return B;
    }

    public static DoubleTriDiagMatrix operator/(DoubleTriDiagMatrix A, double a)
    {
      DoubleTriDiagMatrix B = new DoubleTriDiagMatrix(A.rows_, A.cols_);
      for (int i = -1; i <= 1; i++) 
        DoubleVector.Divide(A.Diagonal(i), a, B.Diagonal(i));

      return B;
    }

    #endregion
  }
}
