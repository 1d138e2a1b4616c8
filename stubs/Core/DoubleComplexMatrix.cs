// Stand-in for the absent Core library: a column-major DoubleComplexMatrix of DoubleComplex elements. Element (i,j)
// lives at data_[offset_ + i * rowStride_ + j * colStride_]; rows, columns, diagonals and the
// Slice indexer give views that share the array.
using System;
using System.Runtime.Serialization;
using System.Text;

namespace CenterSpace.NMath.Core
{
  [Serializable]
  public partial class DoubleComplexMatrix : ICloneable, ISerializable
  {
    internal DoubleComplex[] data_;
    internal int offset_;
    internal int rows_;
    internal int cols_;
    internal int rowStride_;
    internal int colStride_;

    public DoubleComplexMatrix( int rows, int cols ) : this( new DoubleComplex[rows * cols], 0, rows, cols, 1, rows ) { }

    public DoubleComplexMatrix( int rows, int cols, DoubleComplex value ) : this( rows, cols )
    {
      for ( int i = 0; i < data_.Length; ++i ) data_[i] = value;
    }

    /// <summary>A one-column matrix holding a copy of v.</summary>
    public DoubleComplexMatrix( DoubleComplexVector v ) : this( v.ToArray(), 0, v.Length, 1, 1, v.Length ) { }

    internal DoubleComplexMatrix( DoubleComplex[] data, int offset, int rows, int cols, int rowStride, int colStride )
    {
      data_ = data; offset_ = offset; rows_ = rows; cols_ = cols; rowStride_ = rowStride; colStride_ = colStride;
    }

    protected DoubleComplexMatrix( SerializationInfo info, StreamingContext context )
    {
      rows_ = info.GetInt32( "Rows" );
      cols_ = info.GetInt32( "Cols" );
      data_ = (DoubleComplex[])info.GetValue( "Data", typeof( DoubleComplex[] ) );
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
    public DoubleComplexDataBlock DataBlock { get { return new DoubleComplexDataBlock( data_, offset_ ); } }

    public DoubleComplex this[int row, int col]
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

    public DoubleComplexMatrix this[Slice rows, Slice cols]
    {
      get
      {
        int r = rows.CountFor( rows_ ), c = cols.CountFor( cols_ );
        if ( ( r > 0 && ( rows.First < 0 || rows.First + ( r - 1 ) * rows.Stride >= rows_ ) ) ||
             ( c > 0 && ( cols.First < 0 || cols.First + ( c - 1 ) * cols.Stride >= cols_ ) ) )
          throw new IndexOutOfRangeException( "Slice out of range." );
        return new DoubleComplexMatrix( data_, offset_ + rows.First * rowStride_ + cols.First * colStride_, r, c,
          rowStride_ * rows.Stride, colStride_ * cols.Stride );
      }
      set
      {
        DoubleComplexMatrix target = this[rows, cols];
        if ( target.Rows != value.Rows || target.Cols != value.Cols )
          throw new MismatchedSizeException( "Matrix slice assignment: sizes differ." );
        for ( int j = 0; j < value.Cols; ++j )
          for ( int i = 0; i < value.Rows; ++i ) target[i, j] = value[i, j];
      }
    }

    public DoubleComplexVector Row( int i )
    {
      if ( i < 0 || i >= rows_ ) throw new IndexOutOfRangeException( "Row " + i + " out of range." );
      return new DoubleComplexVector( data_, offset_ + i * rowStride_, cols_, colStride_ );
    }

    public DoubleComplexVector Col( int j )
    {
      if ( j < 0 || j >= cols_ ) throw new IndexOutOfRangeException( "Column " + j + " out of range." );
      return new DoubleComplexVector( data_, offset_ + j * colStride_, rows_, rowStride_ );
    }

    public DoubleComplexVector Diagonal() { return Diagonal( 0 ); }

    /// <summary>The k-th diagonal: k &gt; 0 above the main one, k &lt; 0 below it.</summary>
    public DoubleComplexVector Diagonal( int k )
    {
      int start = k >= 0 ? offset_ + k * colStride_ : offset_ - k * rowStride_;
      int length = k >= 0 ? Math.Min( rows_, cols_ - k ) : Math.Min( rows_ + k, cols_ );
      return new DoubleComplexVector( data_, start, Math.Max( length, 0 ), rowStride_ + colStride_ );
    }

    public DoubleComplexMatrix Clone()
    {
      DoubleComplexMatrix m = new DoubleComplexMatrix( rows_, cols_ );
      for ( int j = 0; j < cols_; ++j )
        for ( int i = 0; i < rows_; ++i ) m.data_[i + j * rows_] = this[i, j];
      return m;
    }
    object ICloneable.Clone() { return Clone(); }

    public void DeepenThisCopy()
    {
      DoubleComplexMatrix m = Clone();
      data_ = m.data_; offset_ = 0; rowStride_ = 1; colStride_ = rows_;
    }

    /// <summary>A new matrix holding the transpose.</summary>
    public DoubleComplexMatrix Transpose()
    {
      return new DoubleComplexMatrix( data_, offset_, cols_, rows_, colStride_, rowStride_ ).Clone();
    }

    public DoubleComplexMatrix Resize( int rows, int cols )
    {
      DoubleComplexMatrix m = new DoubleComplexMatrix( rows, cols );
      for ( int j = 0; j < Math.Min( cols, cols_ ); ++j )
        for ( int i = 0; i < Math.Min( rows, rows_ ); ++i ) m[i, j] = this[i, j];
      data_ = m.data_; offset_ = 0; rows_ = rows; cols_ = cols; rowStride_ = 1; colStride_ = rows;
      return this;
    }

    public DoubleComplexMatrix ResizeAndClear( int rows, int cols )
    {
      data_ = new DoubleComplex[rows * cols]; offset_ = 0; rows_ = rows; cols_ = cols; rowStride_ = 1; colStride_ = rows;
      return this;
    }

    public DoubleComplexMatrix Set( DoubleComplex value )
    {
      for ( int j = 0; j < cols_; ++j ) Col( j ).Set( value );
      return this;
    }

    public override bool Equals( object obj )
    {
      DoubleComplexMatrix m = obj as DoubleComplexMatrix;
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

    private static DoubleComplexMatrix Map( DoubleComplexMatrix a, DoubleComplexMatrix b, Func<DoubleComplex, DoubleComplex, DoubleComplex> f )
    {
      if ( a.Rows != b.Rows || a.Cols != b.Cols )
        throw new MismatchedSizeException( "Matrix sizes " + a.Rows + "x" + a.Cols + " and " + b.Rows + "x" + b.Cols + " differ." );
      DoubleComplexMatrix r = new DoubleComplexMatrix( a.Rows, a.Cols );
      for ( int j = 0; j < a.Cols; ++j )
        for ( int i = 0; i < a.Rows; ++i ) r[i, j] = f( a[i, j], b[i, j] );
      return r;
    }

    private static DoubleComplexMatrix Map( DoubleComplexMatrix a, Func<DoubleComplex, DoubleComplex> f )
    {
      DoubleComplexMatrix r = new DoubleComplexMatrix( a.Rows, a.Cols );
      for ( int j = 0; j < a.Cols; ++j )
        for ( int i = 0; i < a.Rows; ++i ) r[i, j] = f( a[i, j] );
      return r;
    }

    public static DoubleComplexMatrix Add( DoubleComplexMatrix a, DoubleComplexMatrix b ) { return Map( a, b, ( x, y ) => x + y ); }
    public static DoubleComplexMatrix Subtract( DoubleComplexMatrix a, DoubleComplexMatrix b ) { return Map( a, b, ( x, y ) => x - y ); }
    public static DoubleComplexMatrix Multiply( DoubleComplexMatrix a, DoubleComplex s ) { return Map( a, x => x * s ); }
    public static DoubleComplexMatrix Multiply( DoubleComplex s, DoubleComplexMatrix a ) { return Map( a, x => s * x ); }
    public static DoubleComplexMatrix Divide( DoubleComplexMatrix a, DoubleComplex s ) { return Map( a, x => x / s ); }
    public static DoubleComplexMatrix Negate( DoubleComplexMatrix a ) { return Map( a, x => -x ); }

    public static DoubleComplexMatrix operator +( DoubleComplexMatrix a, DoubleComplexMatrix b ) { return Add( a, b ); }
    public static DoubleComplexMatrix operator -( DoubleComplexMatrix a, DoubleComplexMatrix b ) { return Subtract( a, b ); }
    public static DoubleComplexMatrix operator *( DoubleComplexMatrix a, DoubleComplex s ) { return Multiply( a, s ); }
    public static DoubleComplexMatrix operator *( DoubleComplex s, DoubleComplexMatrix a ) { return Multiply( s, a ); }
    public static DoubleComplexMatrix operator /( DoubleComplexMatrix a, DoubleComplex s ) { return Divide( a, s ); }
    public static DoubleComplexMatrix operator -( DoubleComplexMatrix a ) { return Negate( a ); }
  }
}
