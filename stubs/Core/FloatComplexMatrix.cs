// Stand-in for the absent Core library: a column-major FloatComplexMatrix of FloatComplex elements. Element (i,j)
// lives at data_[offset_ + i * rowStride_ + j * colStride_]; rows, columns, diagonals and the
// Slice indexer give views that share the array.
using System;
using System.Runtime.Serialization;
using System.Text;

namespace CenterSpace.NMath.Core
{
  [Serializable]
  public partial class FloatComplexMatrix : ICloneable, ISerializable
  {
    internal FloatComplex[] data_;
    internal int offset_;
    internal int rows_;
    internal int cols_;
    internal int rowStride_;
    internal int colStride_;

    public FloatComplexMatrix( int rows, int cols ) : this( new FloatComplex[rows * cols], 0, rows, cols, 1, rows ) { }

    public FloatComplexMatrix( int rows, int cols, FloatComplex value ) : this( rows, cols )
    {
      for ( int i = 0; i < data_.Length; ++i ) data_[i] = value;
    }

    /// <summary>A one-column matrix holding a copy of v.</summary>
    public FloatComplexMatrix( FloatComplexVector v ) : this( v.ToArray(), 0, v.Length, 1, 1, v.Length ) { }

    internal FloatComplexMatrix( FloatComplex[] data, int offset, int rows, int cols, int rowStride, int colStride )
    {
      data_ = data; offset_ = offset; rows_ = rows; cols_ = cols; rowStride_ = rowStride; colStride_ = colStride;
    }

    protected FloatComplexMatrix( SerializationInfo info, StreamingContext context )
    {
      rows_ = info.GetInt32( "Rows" );
      cols_ = info.GetInt32( "Cols" );
      data_ = (FloatComplex[])info.GetValue( "Data", typeof( FloatComplex[] ) );
      offset_ = 0; rowStride_ = 1; colStride_ = rows_;
    }

    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      info.AddValue( "Rows", rows_ );
      info.AddValue( "Cols", cols_ );
      info.AddValue( "Data", Clone().data_ );
    }

    public int Rows { get { return rows_; } }
    public int Cols { get { return cols_; } }
    public FloatComplexDataBlock DataBlock { get { return new FloatComplexDataBlock( data_, offset_ ); } }

    public FloatComplex this[int row, int col]
    {
      get { return data_[Index( row, col )]; }
      set { data_[Index( row, col )] = value; }
    }

    private int Index( int row, int col )
    {
      if ( row < 0 || row >= rows_ || col < 0 || col >= cols_ )
        throw new IndexOutOfRangeException( "Matrix index (" + row + "," + col + ") out of range." );
      return offset_ + row * rowStride_ + col * colStride_;
    }

    public FloatComplexMatrix this[Slice rows, Slice cols]
    {
      get
      {
        int r = rows.CountFor( rows_ ), c = cols.CountFor( cols_ );
        if ( ( r > 0 && ( rows.First < 0 || rows.First + ( r - 1 ) * rows.Stride >= rows_ ) ) ||
             ( c > 0 && ( cols.First < 0 || cols.First + ( c - 1 ) * cols.Stride >= cols_ ) ) )
          throw new IndexOutOfRangeException( "Slice out of range." );
        return new FloatComplexMatrix( data_, offset_ + rows.First * rowStride_ + cols.First * colStride_, r, c,
          rowStride_ * rows.Stride, colStride_ * cols.Stride );
      }
      set
      {
        FloatComplexMatrix target = this[rows, cols];
        if ( target.Rows != value.Rows || target.Cols != value.Cols )
          throw new MismatchedSizeException( "Matrix slice assignment: sizes differ." );
        for ( int j = 0; j < value.Cols; ++j )
          for ( int i = 0; i < value.Rows; ++i ) target[i, j] = value[i, j];
      }
    }

    public FloatComplexVector Row( int i )
    {
      if ( i < 0 || i >= rows_ ) throw new IndexOutOfRangeException( "Row " + i + " out of range." );
      return new FloatComplexVector( data_, offset_ + i * rowStride_, cols_, colStride_ );
    }

    public FloatComplexVector Col( int j )
    {
      if ( j < 0 || j >= cols_ ) throw new IndexOutOfRangeException( "Column " + j + " out of range." );
      return new FloatComplexVector( data_, offset_ + j * colStride_, rows_, rowStride_ );
    }

    public FloatComplexVector Diagonal() { return Diagonal( 0 ); }

    /// <summary>The k-th diagonal: k &gt; 0 above the main one, k &lt; 0 below it.</summary>
    public FloatComplexVector Diagonal( int k )
    {
      int start = k >= 0 ? offset_ + k * colStride_ : offset_ - k * rowStride_;
      int length = k >= 0 ? Math.Min( rows_, cols_ - k ) : Math.Min( rows_ + k, cols_ );
      return new FloatComplexVector( data_, start, Math.Max( length, 0 ), rowStride_ + colStride_ );
    }

    public FloatComplexMatrix Clone()
    {
      FloatComplexMatrix m = new FloatComplexMatrix( rows_, cols_ );
      for ( int j = 0; j < cols_; ++j )
        for ( int i = 0; i < rows_; ++i ) m.data_[i + j * rows_] = this[i, j];
      return m;
    }
    object ICloneable.Clone() { return Clone(); }

    public void DeepenThisCopy()
    {
      FloatComplexMatrix m = Clone();
      data_ = m.data_; offset_ = 0; rowStride_ = 1; colStride_ = rows_;
    }

    /// <summary>A new matrix holding the transpose.</summary>
    public FloatComplexMatrix Transpose()
    {
      return new FloatComplexMatrix( data_, offset_, cols_, rows_, colStride_, rowStride_ ).Clone();
    }

    public FloatComplexMatrix Resize( int rows, int cols )
    {
      FloatComplexMatrix m = new FloatComplexMatrix( rows, cols );
      for ( int j = 0; j < Math.Min( cols, cols_ ); ++j )
        for ( int i = 0; i < Math.Min( rows, rows_ ); ++i ) m[i, j] = this[i, j];
      data_ = m.data_; offset_ = 0; rows_ = rows; cols_ = cols; rowStride_ = 1; colStride_ = rows;
      return this;
    }

    public FloatComplexMatrix ResizeAndClear( int rows, int cols )
    {
      data_ = new FloatComplex[rows * cols]; offset_ = 0; rows_ = rows; cols_ = cols; rowStride_ = 1; colStride_ = rows;
      return this;
    }

    public FloatComplexMatrix Set( FloatComplex value )
    {
      for ( int j = 0; j < cols_; ++j ) Col( j ).Set( value );
      return this;
    }

    public override bool Equals( object obj )
    {
      FloatComplexMatrix m = obj as FloatComplexMatrix;
      if ( m == null || m.rows_ != rows_ || m.cols_ != cols_ ) return false;
      for ( int j = 0; j < cols_; ++j )
        for ( int i = 0; i < rows_; ++i ) if ( !this[i, j].Equals( m[i, j] ) ) return false;
      return true;
    }

    public override int GetHashCode()
    {
      int h = rows_ ^ ( cols_ << 8 );
      for ( int j = 0; j < cols_; ++j )
        for ( int i = 0; i < rows_; ++i ) h = h * 31 + this[i, j].GetHashCode();
      return h;
    }

    public override string ToString() { return ToString( "G" ); }

    public string ToString( string format )
    {
      StringBuilder sb = new StringBuilder( rows_ + "x" + cols_ + " [" );
      for ( int i = 0; i < rows_; ++i )
      {
        for ( int j = 0; j < cols_; ++j ) sb.Append( ( j > 0 ? " " : "" ) + this[i, j].ToString( format ) );
        sb.Append( i < rows_ - 1 ? "  " : "" );
      }
      return sb.Append( "]" ).ToString();
    }

    private static FloatComplexMatrix Map( FloatComplexMatrix a, FloatComplexMatrix b, Func<FloatComplex, FloatComplex, FloatComplex> f )
    {
      if ( a.Rows != b.Rows || a.Cols != b.Cols )
        throw new MismatchedSizeException( "Matrix sizes " + a.Rows + "x" + a.Cols + " and " + b.Rows + "x" + b.Cols + " differ." );
      FloatComplexMatrix r = new FloatComplexMatrix( a.Rows, a.Cols );
      for ( int j = 0; j < a.Cols; ++j )
        for ( int i = 0; i < a.Rows; ++i ) r[i, j] = f( a[i, j], b[i, j] );
      return r;
    }

    private static FloatComplexMatrix Map( FloatComplexMatrix a, Func<FloatComplex, FloatComplex> f )
    {
      FloatComplexMatrix r = new FloatComplexMatrix( a.Rows, a.Cols );
      for ( int j = 0; j < a.Cols; ++j )
        for ( int i = 0; i < a.Rows; ++i ) r[i, j] = f( a[i, j] );
      return r;
    }

    public static FloatComplexMatrix Add( FloatComplexMatrix a, FloatComplexMatrix b ) { return Map( a, b, ( x, y ) => x + y ); }
    public static FloatComplexMatrix Subtract( FloatComplexMatrix a, FloatComplexMatrix b ) { return Map( a, b, ( x, y ) => x - y ); }
    public static FloatComplexMatrix Multiply( FloatComplexMatrix a, FloatComplex s ) { return Map( a, x => x * s ); }
    public static FloatComplexMatrix Multiply( FloatComplex s, FloatComplexMatrix a ) { return Map( a, x => s * x ); }
    public static FloatComplexMatrix Divide( FloatComplexMatrix a, FloatComplex s ) { return Map( a, x => x / s ); }
    public static FloatComplexMatrix Negate( FloatComplexMatrix a ) { return Map( a, x => -x ); }

    public static FloatComplexMatrix operator +( FloatComplexMatrix a, FloatComplexMatrix b ) { return Add( a, b ); }
    public static FloatComplexMatrix operator -( FloatComplexMatrix a, FloatComplexMatrix b ) { return Subtract( a, b ); }
    public static FloatComplexMatrix operator *( FloatComplexMatrix a, FloatComplex s ) { return Multiply( a, s ); }
    public static FloatComplexMatrix operator *( FloatComplex s, FloatComplexMatrix a ) { return Multiply( s, a ); }
    public static FloatComplexMatrix operator /( FloatComplexMatrix a, FloatComplex s ) { return Divide( a, s ); }
    public static FloatComplexMatrix operator -( FloatComplexMatrix a ) { return Negate( a ); }
  }
}
