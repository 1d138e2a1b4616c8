namespace CenterSpace.NMath.Matrix
{
  #region Using Directives

    using System;
    using System.Runtime.Serialization;
    using System.Text;

    using CenterSpace.NMath.Core;

  #endregion

  /// <summary>
  /// A tridiagonal matrix.  
  /// </summary> 
  /// 
  /// <remarks>
  /// <para>
  /// The elements of a tridiagonal matrix  are columnwise
  /// in a <c>FloatVector</c>, with the first and third subdiagonals stored
  /// at the front and end of the vector, respectively. In a 
  /// tridiagonal matrix with 100 rows, the superdiagonal, diagonal, and
  /// subdiagonal have 99, 100, and 99 elements, respectively. The
  /// <c>DataVector</c> property is 300 elements long: 99 + 100 + 99 FloatVector is laid out as
  /// 
  /// <code>
  /// [ ... sup diag ... ... diag ... ... sub diag ... ]
  /// </code>
  /// </para>
  /// 
  /// <para>
  /// This class represents a mutable type, hence it affords access to methods that
  /// modify the value of an instance.
  /// </para>
  /// 
  /// <para>
  /// This class should be used by clients that need high performance at the expense
  /// of the safety provided by <see cref="FloatMatrix"/> and
  /// <see cref="FloatVector"/>.
  /// </para>
  /// 
  /// <para>
  /// It's an important point to note that because the <c>FloatTriDiagMatrix</c> class
  /// is not derived from <c>ValueType</c>, it's essential to call the
  /// <see cref="ShallowCopy()"/> method when initializing one
  /// <c>FloatTriDiagMatrix</c> object with another.
  /// </para>
  /// </remarks>
  /// 
  /// <seealso cref="FloatMatrix"/>
  /// <seealso cref="ComplexTriDiagMatrix"/>

  [Serializable]
  public class FloatTriDiagMatrix : ICloneable, ISerializable
  {
    #region Constructors

    /// <summary>
    /// Constructs a <c>rows</c> x <c>cols</c> tridiagonal matrix.
    /// </summary>  
    /// <param name="rows">Number of rows.</param>
    /// <param name="cols">Number of columns.</param>
    ///
    /// <include file='vmsg.xml' path='vmsg/DoubleConstructors/ClassInstanciated/*' />
    ///
    /// <exception cref="InvalidArgumentException">
    /// Attempted to create a tridiagonal matrix with less than 3 rows.
    /// </exception>
    public FloatTriDiagMatrix( int rows, int cols )
    {
      // Fewer than 3 rows is rejected. cols is not checked, yet it sets the size of the storage: 3
      // * cols elements.
      if (rows < 3)
        throw new InvalidArgumentException(
                      "Tridiagonal matrix constructor: number of rows is less than 3.");

      rows_ = rows;
      cols_ = cols;
      // Elements are stored three per column. The main diagonal begins at offset 1, the
      // superdiagonal at 3 and the subdiagonal at 2, each with stride 3.
      dataVector_ = new FloatVector(cols_ * 3);
    }

    /// <summary>
    /// Constructs a <c>rows</c> x <c>cols</c> tridiagonal matrix from the
    /// given data.
    /// </summary>  
    /// <param name="data"></param>
    /// <param name="rows">Number of rows.</param>
    /// <param name="cols">Number of columns.</param>
    ///
    /// <include file='vmsg.xml' path='vmsg/DoubleConstructors/ClassInstanciated/*' />
    ///
    /// <exception cref="InvalidArgumentException">
    /// Attempted to create a tridiagonal matrix with less than 3 rows.
    /// </exception>
    /// <exception cref="InvalidArgumentException">
    /// Attempted to create a tridiagonal matrix with too few data elements.
    /// </exception>
    public  FloatTriDiagMatrix( FloatVector data, int rows, int cols )
    {
      if (rows < 3)
        throw new InvalidArgumentException(
                      "Tridiagonal matrix constructor: number of rows is less 3.");
      // data is used as it is and not copied, so the new matrix shares storage with the caller's
      // vector.
      if (data.Length < cols * 3)
        throw new InvalidArgumentException(
                      "Tridiagonal matrix constructor: data vector has too few elements.");
      
      rows_ = rows;
      cols_ = cols;
      dataVector_ = data;
    }

    /// <summary>
    /// Extracts and stores the tridiagonal elements of a given square matrix.
    /// </summary>
    /// <param name="A">The original <c>FloatMatrix</c>.</param>
    ///
    /// <include file='vmsg.xml' path='vmsg/DoubleConstructors/ClassInstanciated/*' />
    ///
    /// <exception cref="InvalidArgumentException">
    /// Attempted to create a tridiagonal matrix with fewer than 3 rows.
    /// </exception>
    public  FloatTriDiagMatrix( FloatMatrix A )
    {     
      if (A.Rows < 3)
        throw new InvalidArgumentException(
                      "Tridiagonal matrix constructor: number of rows is less 3.");
  
      rows_ = A.Rows;
      cols_ = A.Cols;
      dataVector_ = new FloatVector(3 * cols_);
      Slice s;
      // Only the three central diagonals of A are copied; all other entries of A are dropped.
      for (int i = -1; i <= 1; i++)
      {
        s = DiagonalSlice(i);
        dataVector_[s] = A.Diagonal(i);
      }
    }

    /// <summary>
    /// Extracts and stores the tridiagonal elements of a given square matrix.
    /// </summary>
    /// <param name="A">A <see cref="FloatBandMatrix"/>.</param>
    /// 
    /// <include file='vmsg.xml' path='vmsg/DoubleConstructors/ClassInstanciated/*' />
    /// 
    /// <exception cref="InvalidArgumentException">
    /// Thrown if the number of rows is fewer than 3. 
    /// </exception> 
    public FloatTriDiagMatrix( FloatBandMatrix A )
    {     
      if (A.Rows < 3)
        throw new InvalidArgumentException(
                  "Tridiagonal matrix constructor: number of rows is less 3.");
  
      rows_ = A.Rows;
      cols_ = A.Cols;
      dataVector_ = new FloatVector(3 * cols_);
      Slice s;
      for (int i = -1; i <= 1; i++)
      {
        s = DiagonalSlice(i);
        dataVector_[s] = A.Diagonal(i);
      }
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    /// 
    /// <param name="si">Serialization information.</param>
    /// <param name="ctx">Streaming context.</param>
    ///   
    /// <remarks>
    /// <para>
    /// Recall that you must explicitly expose the constructor to the caller by
    /// leaving it public so it will be available to accept control once the
    /// system has located the type, loaded it, created an instance, and
    /// supplies the callback identifier.
    /// </para>
    /// </remarks>
    public FloatTriDiagMatrix( SerializationInfo si, StreamingContext ctx )
    {
      rows_ = (int)si.GetValue(RowsName, typeof(int));
      cols_ = (int)si.GetValue(ColsName, typeof(int));
      // The data vector is read from the same SerializationInfo that holds Rows and Cols, which
      // matches the way GetObjectData writes it alongside them.
      dataVector_ = new FloatVector(si, ctx);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Returns number of rows.
    /// </summary>
    public int Rows
    {
      get { return rows_; }
    }

    /// <summary>
    /// Returns number of columns.
    /// </summary>
    public int Cols
    {
      get { return cols_; }
    }

    /// <summary>
    /// Returns data vector.
    /// </summary>
    public FloatVector DataVector
    {
      get { return dataVector_; }
    }

    #endregion

    #region Indexing

    /// <summary>
    /// Implements accessor/modifier.
    /// </summary>
    /// <param name="row">Row index.</param>
    /// <param name="col">Column index.</param>
    ///
    /// <exception cref="IndexOutOfRangeException">
    /// Attempted to retrieve an element outside the bounds of the matrix.
    /// </exception>
    /// 
    /// <exception cref="NonModifiableElementException">
    /// Attempted to assign a non-zero value to an element outside the
    /// tridiagonal band of the matrix.
    /// </exception>
    ///
    /// <remarks>
    /// <para>
    /// Indexing operator.  
    /// </para>
    /// <para>
    /// If the indices <c>row</c> and <c>col</c> are outside the tridiagonal
    /// band of the matrix, the <c>get</c> accessor will return 0, while the
    /// <c>set</c> accessor will throw an exception.  This assumes that row and
    /// col are inside the matrix.
    /// </para>
    /// </remarks>
    public float this[int row, int col]
    {
      get
      {
        // Only upper bounds are checked here; negative indices are not tested by this check.
        if ( row >= rows_ || col >= cols_ )
        {
          string msg = string.Format(
            "Tridiagonal matrix indexer: ({0},{1}) is out of bounds.", row, col);
          throw new System.IndexOutOfRangeException(msg);
        }
        // Entries more than one step off the main diagonal are not stored and always read as zero.
        if ( col - row > 1 || row - col > 1)
        {
          return 0.0f;
        }
        return dataVector_[DataIndex(row, col)];
      }
      set
      {
        if ( row >= rows_ || col >= cols_ )
        {
          string msg = string.Format(
            "Tridiagonal matrix indexer: ({0},{1}) is out of bounds.", row, col);
          throw new System.IndexOutOfRangeException(msg);
        }
        // Writing zero outside the band is accepted and ignored, so code that copies whole dense
        // matrices still works; any nonzero value there throws.
        if ( col - row > 1 || row - col > 1)
        {
          if ( value != 0 )
          {
            string msg = string.Format(
            "Tridiagonal matrix indexer: ({0},{1}) is non-modifiable.", row, col);
            throw new NonModifiableElementException(msg);
          }
          return;
        }
        dataVector_[DataIndex(row, col)] = value;
      }
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Returns the clone of this instance.
    /// </summary> 
    /// 
    /// <returns>A deep copy of this instance.</returns>
    public Object Clone()
    {
      // The data is cloned before construction, so the copy shares no storage; ShallowCopy below
      // shares it.
      return new FloatTriDiagMatrix((FloatVector)dataVector_.Clone(), rows_,
        cols_);
    }

    /// <summary>
    /// Returns the shallow copy of this instance.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// This method always indicates a copy is not made of the underlying
    /// data.
    /// </para>
    /// </remarks>
    /// 
    public FloatTriDiagMatrix ShallowCopy()
    {
      return new FloatTriDiagMatrix(dataVector_, rows_, cols_);
    }

    /// <summary>
    /// Performs a deep copy of the underlying data.  This method is useful if
    /// you have created a shallow copy of this matrix and want to modify it 
    /// or its underlying data without modifying this matrix.
    /// </summary>
    public void DeepenThisCopy()
    {
      // Call this after ShallowCopy so that later writes no longer reach the matrix the copy was
      // made from.
      dataVector_ = (FloatVector)dataVector_.Clone();
    }

    #endregion

    #region Public Methods

    /// <summary> 
    /// Returns a new instance containing the uppermost and leftmost k x k
    /// submatrix. 
    /// </summary>
    public FloatTriDiagMatrix LeadingSubmatrix( int k )
    {
      // With 3 entries per column, the first 3 * k elements cover the leading k columns; for k = 4
      // that is slice 0..11. The slice is passed to the constructor without a copy, which gives it
      // a direct reference to this data.
      FloatVector data = dataVector_[new Slice(0,k*3)];
      return new FloatTriDiagMatrix(data, k, k);
    }

    /// <summary>
    /// Returns a formatted (row-by-row) string representation.
    /// </summary>
    public override string ToString()
    {
      return FormatMatrix(false, null);
    }
    
    /// <summary>
    /// Returns a row-by-row string representation formatted with the given
    /// format string.
    /// </summary>
    public string ToString(string formatString)
    {
      return FormatMatrix(true, formatString);
    }
    
    /// <summary>
    /// Required for overriding <c>Equals</c>.
    /// </summary>
    public override bool Equals( object o )
    {
      if ( o == null || o.GetType() != this.GetType() )
        return false;
      
      FloatTriDiagMatrix m = (FloatTriDiagMatrix)o;
      if ( m.rows_ != rows_ || m.cols_ != cols_ )
        return false;
      
      // Matrices are compared one diagonal at a time, using FloatVector's own equality on the
      // three stored bands.
      for ( int i = -1; i <= 1; i++ )
        if ( Diagonal(i) != m.Diagonal(i) )
          return false;
      
      return true;
    }

    /// <summary>
    /// Required for overriding <c>GetHashCode</c>.
    /// </summary>
    public override int GetHashCode()
    {
      // The hash is built from the same diagonals and sizes that Equals compares.
      int hash = 0;
      for ( int i = -1; i <= 1; i++)
        hash ^= this.Diagonal(i).GetHashCode();
      hash ^= rows_;
      hash ^= cols_;

      return hash;
    }

    /// <summary>
    /// Returns the k-th diagonal of the tridiagonal matrix.
    /// </summary>
    /// 
    /// <param name="k">
    /// Diagonal to be returned.  0 is main diagonal.  Pos. values are above
    /// main diagonal, while neg. values are below.  The index is bounded
    /// from above by the number of columns and from below by the negative
    /// of the number of rows.
    /// </param>
    ///
    /// <exception cref="IndexOutOfRangeException">
    /// Attempted to retrieve a superdiagonal index greater than the number of
    /// columns, or a subdiagonal index that is smaller than the negative of
    /// the number of rows.
    /// </exception>
    ///
    /// <remarks>
    /// <para>
    /// This method presents considerable optimization opportunities for clients
    /// because it returns a reference to a FloatVector.
    /// </para>
    /// </remarks>
    public FloatVector Diagonal(int k)
    {
      int start, length;
      if ( k >= 0 )
      {
        if ( k > cols_ - 1 )
        {
          string msg = string.Format(
            "Tridiagonal matrix: diagonal {0} exceeds the number of columns {1}",
            k, cols_);
          throw new System.IndexOutOfRangeException(msg);
        }
        // The length of the diagonal is min(rows, cols - k); for a 5x5 matrix, diagonal 1 has 4
        // entries.
        length = rows_ < cols_ - k ? rows_ : cols_ - k;
        // Diagonals beyond the band return a fresh zero vector of the proper length; writes to it
        // never reach the matrix.
        if ( k > 1 )
        {
          return new FloatVector(length);
        }
        start = k == 0? 1 : 3;
      }
      else
      {
        if ( -k > rows_ - 1 )
        {
          string msg = string.Format(
            "Tridiagonal matrix: diagonal {0} exceeds the number of rows {1}",
            k, rows_);
          throw new System.IndexOutOfRangeException(msg);
        }
        length = cols_ < rows_ + k ? cols_ : rows_ + k;
        if ( -k > 1 )
        {
          return new FloatVector(length);
        }
        start = 2;
      }
      // A slice with stride 3 gives a view into dataVector_, so writing to the returned vector
      // changes the matrix.
      return dataVector_[new Slice(start,length,3)];
    }
    
    /// <summary>
    /// Returns the main diagonal of the tridiagonal matrix.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// This method presents considerable optimization opportunities for clients
    /// because it returns a reference to a FloatVector.
    /// </para>
    /// </remarks>
    public FloatVector Diagonal()
    {
      return Diagonal(0);
    }

    /// <summary>
    /// Persist the tridiagonal matrix during serialization
    /// </summary>
    /// <param name="si">Serialization Info</param>
    /// <param name="ctx">Streaming Context</param>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue(RowsName, rows_, rows_.GetType());
      si.AddValue(ColsName, cols_, cols_.GetType());
      // The data vector writes its own entries into the same SerializationInfo, so its names must
      // not collide with "Rows" and "Cols".
      dataVector_.GetObjectData(si, ctx);
    }

    /// <summary>
    /// Transpose the matrix.
    /// </summary>
    /// <returns>A transposed tridiagonal matrix</returns>
    public FloatTriDiagMatrix Transpose()
    {
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(cols_, rows_);
      Slice s = Slice.All;
      for (int i = -1; i <= 1; i++)
      {
        // Diagonal i of the source becomes diagonal -i of the result, which swaps the super- and
        // subdiagonals.
        result.Diagonal(-i)[s] = Diagonal(i);
      }
      return result;
    }
    /// <summary>
    /// Changes the size of the FloatTriDiagMatrix object.
    /// </summary>
    /// <param name="rows">Number of rows.</param>
    /// <param name="cols">Number of columns.</param>
    /// 
    /// <remarks>
    /// <para>
    /// All bands of the resized <see cref="FloatTriDiagMatrix" />
    /// are preserved up to the new size.
    /// </para>
    /// </remarks>
    public void Resize( int rows, int cols )
    {
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(rows, cols);
      FloatVector newDiag, oldDiag;
      Slice s = new Slice(0, 1), all = Slice.All;
      for (int i = -1; i <= 1; i++)
      {
        // taking full slices would keep us from adjusting the length
        newDiag = result.Diagonal(i);
        oldDiag = Diagonal(i);
        // Only the shorter of the two diagonal lengths is copied. A smaller size cuts the
        // diagonals short; a larger size leaves the added entries zero.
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
      // The new storage takes effect only after every band has been copied, since Diagonal(i)
      // still reads the old sizes while the loop runs.
      dataVector_ = result.dataVector_;
      rows_ = rows;
      cols_ = cols;
    }
    #endregion

    #region Private Methods

    /// Formatted string representation
    string FormatMatrix( bool useFormatString, string formatString )
    {
      float zero = 0; 

      StringBuilder buf = new StringBuilder();
      
      string   matrix_size = string.Format("{0}x{1} [ ", rows_, cols_); 

      buf.Append(matrix_size);

      for ( int i = 0; i < rows_; i++)
      {
        for ( int j = 0; j < cols_; j++)
        {
          if ( j - i > 1 || i - j > 1 )
            if (useFormatString)
              buf.Append(zero.ToString(formatString));
            else
              buf.Append(zero);
          else
            if (useFormatString)
              buf.Append(dataVector_[DataIndex(i, j)].ToString(formatString));
            else
              buf.Append(dataVector_[DataIndex(i, j)]);
          
          buf.Append(' ');
          // An extra space after each row except the last separates the rows in the single-line
          // output.
          if ( j == cols_ - 1 && i < rows_ - 1 )
            buf.Append(' ');
        }
      }
      buf.Append(']');
      return buf.ToString();
    }
    
    // this function maps matrix indices onto the data vector index
    int DataIndex( int r, int c )
    {
      // Maps an in-band (r, c) to offset 3 * c + (r - c + 1). For example, (2,2) maps to 7 and
      // (1,2) maps to 6, the superdiagonal slot of column 2. Results are only meaningful when |r -
      // c| <= 1.
      return 2 * c + r + 1;
    }
    
    // returns of the tridiagonal rows and columns match
    bool CheckSize( int r, int c )
    {
      return rows_ == r && cols_ == c;
    }

    // only used within private methods for internal diagonal slices
    Slice DiagonalSlice( int k )
    {
      int start, length;
      if ( k >= 0 )
      {
        // Only diagonals -1, 0 and 1 have storage; the public Diagonal method gives zero vectors
        // for the others, but this helper throws for them.
        if ( k > 1 )
        {
          string msg = string.Format(
            "Tridiagonal matrix: diagonal {0} exceeds the number of diagonals {1}",
            k, cols_);
          throw new System.IndexOutOfRangeException(msg);
        }
        length = rows_ < cols_ - k ? rows_ : cols_ - k;
        start = k == 0 ? 1 : 3;
      }
      else
      {
        if ( -k > 1 )
        {
          string msg = string.Format(
            "Tridiagonal matrix: diagonal slice {0} exceeds the number of diagonals {1}",
            k, rows_);
          throw new System.IndexOutOfRangeException(msg);
        }
        length = cols_ < rows_ + k ? cols_ : rows_ + k;
        start = 2;
      }
      return new Slice(start, length, 3);
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Negation.
    /// </summary>
    public static FloatTriDiagMatrix Negate( FloatTriDiagMatrix A )
    {
      return -A;
    }

    /// <summary>
    /// Addition of tridiagonal matrices.
    /// </summary>
    public static FloatTriDiagMatrix Add( FloatTriDiagMatrix A, FloatTriDiagMatrix B )
    {
      return A + B;
    }

    /// <summary>
    /// Addition of a scalar and a tridiagonal matrix.
    /// </summary>
    public static FloatTriDiagMatrix Add( float a, FloatTriDiagMatrix A )
    {
      return a + A;
    }

    /// <summary>
    /// Addition of a tridiagonal matrix and a scalar.
    /// </summary>
    public static FloatTriDiagMatrix Add( FloatTriDiagMatrix A, float a )
    {
      return A + a;
    }

    /// <summary>
    /// Subtraction of tridiagonal matrices.
    /// </summary>
    public static FloatTriDiagMatrix Subtract( FloatTriDiagMatrix A,
      FloatTriDiagMatrix B )
    {
      return A - B;
    }

    /// <summary>
    /// Subtraction of a tridiagonal matrix from a scalar.
    /// </summary>
    public static FloatTriDiagMatrix Subtract( float a, FloatTriDiagMatrix A )
    {
      return a - A;
    }

    /// <summary>
    /// Subtraction of a scalar from a tridiagonal matrix.
    /// </summary>
    public static FloatTriDiagMatrix Subtract( FloatTriDiagMatrix A, float a )
    {
      return A - a;
    }

    /// <summary>
    /// Multiplication of tridiagonal matrices.
    /// </summary>
    public static FloatTriDiagMatrix Multiply( FloatTriDiagMatrix A,
      FloatTriDiagMatrix B )
    {
      return A * B;
    }

    /// <summary>
    /// Multiplication of a scalar times a tridiagonal matrix.
    /// </summary>
    public static FloatTriDiagMatrix Multiply( float a, FloatTriDiagMatrix A )
    {
      return a * A;
    }
    
    /// <summary>
    /// Multiplication of a tridiagonal matrix times a scalar.
    /// </summary>
    public static FloatTriDiagMatrix Multiply( FloatTriDiagMatrix A, float a )
    {
      return A * a;
    }

    /// <summary>
    /// Division of tridiagonal matrices.
    /// </summary>
    public static FloatTriDiagMatrix Divide( FloatTriDiagMatrix A,
      FloatTriDiagMatrix B )
    {
      return A / B;
    }

    /// <summary>
    /// Division of a scalar by a tridiagonal matrix.
    /// </summary>
    public static FloatTriDiagMatrix Divide( float a, FloatTriDiagMatrix A )
    {
      return a / A;
    }

    /// <summary>
    /// Division of a tridiagonal matrix by a scalar.
    /// </summary>
    public static FloatTriDiagMatrix Divide( FloatTriDiagMatrix A, float a )
    {
      return A / a;
    }

    #endregion

    #region Operator Overloads

    /// <summary>
    /// Unary plus operator.
    /// </summary>
    public static FloatTriDiagMatrix operator+( FloatTriDiagMatrix A )
    {
      return A;
    }

    /// <summary>
    /// Unary minus operator.
    /// </summary>
    public static FloatTriDiagMatrix operator-( FloatTriDiagMatrix A )
    {
      // Every in-band entry is written in this loop, so the result has no entries left over from
      // construction.
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.Rows, A.Cols);
      for ( int i = 0; i < A.Rows; i++)
      {
        for (int j = 0; j < A.Cols; j++)
        {
          if (j - i > 1 || i - j > 1)
            continue;
          result[i, j] = -A[i, j];
        }
      }
      return result;
    }
    
    /// <summary>
    /// Tridiagonal matrix equality operator.
    /// </summary>
    public static bool operator==( FloatTriDiagMatrix A, FloatTriDiagMatrix B ) 
    {
      if ( (object)A == null )
        return ( (object)B == null );
      
      return A.Equals(B);
    }
    
    /// <summary>
    /// Tridiagonal matrix inequality operator.
    /// </summary>
    public static bool operator!=( FloatTriDiagMatrix A, FloatTriDiagMatrix B ) 
    {
      return !(A == B);
    }
    
    /// <summary>
    /// Tridiagonal matrix addition operator.
    /// </summary>
    public static FloatTriDiagMatrix operator+( FloatTriDiagMatrix A,
      FloatTriDiagMatrix B ) 
    {
      // The sizes must match exactly; the scalar forms below skip this check because they involve
      // only one matrix.
      if ( !A.CheckSize(B.rows_, B.cols_) )
        throw new MismatchedSizeException("Adding tridiagonal matrices",
                                          A.rows_, A.cols_, B.rows_, B.cols_); 
      
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Add(A.Diagonal(i), B.Diagonal(i), result.Diagonal(i));
      
      return result;
    }
    
    /// <summary>
    /// Addition of a scalar and a tridiagonal matrix operator.
    /// </summary>
    public static FloatTriDiagMatrix operator+( float a, FloatTriDiagMatrix A ) 
    {  
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Add(a, A.Diagonal(i), result.Diagonal(i));
      
      return result;
    }
    
    /// <summary>
    /// Addition of a tridiagonal matrix and a scalar operator.
    /// </summary> 
    public static FloatTriDiagMatrix operator+( FloatTriDiagMatrix A, float a )
    {
      return a + A;
    }
    
    /// <summary>
    /// Tridiagonal matrix subtraction operator.
    /// </summary>
    public static FloatTriDiagMatrix operator-( FloatTriDiagMatrix A,
       FloatTriDiagMatrix B )
    {
      if ( !A.CheckSize(B.rows_, B.cols_) )
        throw new MismatchedSizeException("Subtracting tridiagonal matrices",
                                          A.rows_, A.cols_, B.rows_, B.cols_); 
      
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Subtract(A.Diagonal(i), B.Diagonal(i), result.Diagonal(i));
      
      return result;
    }
    
    /// <summary>
    /// Subtraction of a tridiagonal matrix from a scalar operator.
    /// </summary> 
    public static FloatTriDiagMatrix operator-( float a, FloatTriDiagMatrix A )
    {
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Subtract(a, A.Diagonal(i), result.Diagonal(i));
      
      return result;
    }

    /// <summary>
    /// Subtraction of a scalar from a tridiagonal matrix operator.
    /// </summary>  
    public static FloatTriDiagMatrix operator-( FloatTriDiagMatrix A, float a )
    {
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Subtract(A.Diagonal(i), a, result.Diagonal(i));
      
      return result;
    }

    /// <summary>
    /// Multiplication of tridiagonal matrices operator.
    /// </summary> 
    public static FloatTriDiagMatrix operator*( FloatTriDiagMatrix A,
       FloatTriDiagMatrix B )
    {
      if ( !A.CheckSize(B.rows_, B.cols_) )
        throw new MismatchedSizeException("Multiplying tridiagonal matrices",
                                          A.rows_, A.cols_, B.rows_, B.cols_); 
      
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      // The product is taken element by element on each band; it is not the matrix product.
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Multiply(A.Diagonal(i), B.Diagonal(i), result.Diagonal(i));
      
      return result;
    }
    
    /// <summary>
    /// Multiplication of a scalar and a tridiagonal matrix operator.
    /// </summary> 
    public static FloatTriDiagMatrix operator*( float a, FloatTriDiagMatrix A )
    {
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Multiply(a, A.Diagonal(i), result.Diagonal(i));
      
      return result;
    }
    
    /// <summary>
    /// Multiplication of a tridiagonal matrix and a scalar operator.
    /// </summary>  
    public static FloatTriDiagMatrix operator*( FloatTriDiagMatrix A, float a )
    {
      return a * A;
    }

    /// <summary>
    /// Division of tridiagonal matrices operator.
    /// </summary> 
    public static FloatTriDiagMatrix operator/( FloatTriDiagMatrix A,
       FloatTriDiagMatrix B )
    {
      if ( !A.CheckSize(B.rows_, B.cols_) )
        throw new MismatchedSizeException("Dividing tridiagonal matrices",
                                          A.rows_, A.cols_, B.rows_, B.cols_); 
      
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      // The division is element by element on the bands, so a zero in B produces the usual float
      // infinity or NaN in that entry.
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Divide(A.Diagonal(i), B.Diagonal(i), result.Diagonal(i));
      
      return result;
    }
    
    /// <summary>
    /// Division of a scalar by a tridiagonal matrix operator.
    /// </summary> 
    public static FloatTriDiagMatrix operator/( float a, FloatTriDiagMatrix A )
    {
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Divide(a, A.Diagonal(i), result.Diagonal(i)); 
      
      return result;
    }

    /// <summary>
    /// Division of a tridiagonal matrix by a scalar operator.
    /// </summary>  
    public static FloatTriDiagMatrix operator/( FloatTriDiagMatrix A, float a )
    {
      
      FloatTriDiagMatrix result = new FloatTriDiagMatrix(A.rows_, A.cols_);
      for ( int i = -1; i <= 1; i++ )
        FloatVector.Divide(A.Diagonal(i), a, result.Diagonal(i));
      
      return result;
    }

    #endregion
    
    #region Serialization Values

    private const string RowsName               = "Rows";
    private const string ColsName               = "Cols";
    
    #endregion

    #region Private Fields

    private int rows_;
    private int cols_;
    private FloatVector dataVector_;
    
    //
    //  license
    //
    static LicenseChecker license = new LicenseChecker();

    #endregion
  }
}
