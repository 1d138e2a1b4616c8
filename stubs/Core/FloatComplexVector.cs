// Stand-in for the absent Core library: a FloatComplexVector of FloatComplex elements. Element i lives at
// data_[offset_ + i * stride_]; views made by the Slice and Range indexers share the array.
using System;
using System.Runtime.Serialization;
using System.Text;

namespace CenterSpace.NMath.Core
{
  [Serializable]
  public partial class FloatComplexVector : ICloneable, ISerializable
  {
    internal FloatComplex[] data_;
    internal int offset_;
    internal int length_;
    internal int stride_;

    public FloatComplexVector( int length ) : this( new FloatComplex[length], 0, length, 1 ) { }

    public FloatComplexVector( int length, FloatComplex value ) : this( length )
    {
      for ( int i = 0; i < length; ++i ) data_[i] = value;
    }

    public FloatComplexVector( params FloatComplex[] values ) : this( (FloatComplex[])values.Clone(), 0, values.Length, 1 ) { }

    internal FloatComplexVector( FloatComplex[] data, int offset, int length, int stride )
    {
      data_ = data; offset_ = offset; length_ = length; stride_ = stride;
    }

    public FloatComplexVector( SerializationInfo info, StreamingContext context )
    {
      data_ = (FloatComplex[])info.GetValue( "Elements", typeof( FloatComplex[] ) );
      offset_ = 0; length_ = data_.Length; stride_ = 1;
    }

    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      info.AddValue( "Elements", ToArray() );
    }

    public int Length { get { return length_; } }
    public int Stride { get { return stride_; } }
    public FloatComplexDataBlock DataBlock { get { return new FloatComplexDataBlock( data_, offset_ ); } }

    public FloatComplex this[int i]
    {
      get
      {
        if ( i < 0 || i >= length_ ) throw new IndexOutOfRangeException( "Vector index " + i + " out of range." );
        return data_[offset_ + i * stride_];
      }
      set
      {
        if ( i < 0 || i >= length_ ) throw new IndexOutOfRangeException( "Vector index " + i + " out of range." );
        data_[offset_ + i * stride_] = value;
      }
    }

    public FloatComplexVector this[Slice s]
    {
      get
      {
        int count = s.CountFor( length_ );
        if ( count < 0 || ( count > 0 && ( s.First < 0 || s.First + ( count - 1 ) * s.Stride >= length_ ) ) )
          throw new IndexOutOfRangeException( "Slice out of range." );
        return new FloatComplexVector( data_, offset_ + s.First * stride_, count, stride_ * s.Stride );
      }
      set { this[s].Set( value ); }
    }

    public FloatComplex[] ToArray()
    {
      FloatComplex[] a = new FloatComplex[length_];
      for ( int i = 0; i < length_; ++i ) a[i] = data_[offset_ + i * stride_];
      return a;
    }

    public FloatComplexVector Clone() { return new FloatComplexVector( ToArray(), 0, length_, 1 ); }
    object ICloneable.Clone() { return Clone(); }

    public FloatComplexVector ShallowCopy() { return new FloatComplexVector( data_, offset_, length_, stride_ ); }

    public void DeepenThisCopy() { data_ = ToArray(); offset_ = 0; stride_ = 1; }

    public FloatComplexVector Resize( int length )
    {
      FloatComplex[] a = new FloatComplex[length];
      for ( int i = 0; i < Math.Min( length, length_ ); ++i ) a[i] = data_[offset_ + i * stride_];
      data_ = a; offset_ = 0; length_ = length; stride_ = 1;
      return this;
    }

    public FloatComplexVector ResizeAndClear( int length )
    {
      data_ = new FloatComplex[length]; offset_ = 0; length_ = length; stride_ = 1;
      return this;
    }

    public FloatComplexVector Set( FloatComplex value )
    {
      for ( int i = 0; i < length_; ++i ) data_[offset_ + i * stride_] = value;
      return this;
    }

    public FloatComplexVector Set( FloatComplexVector v )
    {
      if ( v.Length != length_ ) throw new MismatchedSizeException( "Set: vector lengths differ." );
      for ( int i = 0; i < length_; ++i ) data_[offset_ + i * stride_] = v[i];
      return this;
    }

    public FloatComplexVector Set( Slice s, FloatComplex value ) { this[s].Set( value ); return this; }

    public override bool Equals( object obj )
    {
      FloatComplexVector v = obj as FloatComplexVector;
      if ( (object)v == null || v.Length != length_ ) return false;
      for ( int i = 0; i < length_; ++i ) if ( !this[i].Equals( v[i] ) ) return false;
      return true;
    }

    public override int GetHashCode()
    {
      int h = length_;
      for ( int i = 0; i < length_; ++i ) h = h * 31 + this[i].GetHashCode();
      return h;
    }

    public override string ToString() { return ToString( "G" ); }

    public string ToString( string format )
    {
      StringBuilder sb = new StringBuilder( "[" );
      for ( int i = 0; i < length_; ++i ) sb.Append( ( i > 0 ? " " : "" ) + this[i].ToString( format ) );
      return sb.Append( "]" ).ToString();
    }

    private static void Check( FloatComplexVector a, FloatComplexVector b )
    {
      if ( a.Length != b.Length )
        throw new MismatchedSizeException( "Vector lengths " + a.Length + " and " + b.Length + " differ." );
    }

    public static FloatComplexVector Add( FloatComplexVector a, FloatComplexVector b ) { Check( a, b ); FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] + b[i]; return r; }
    public static FloatComplexVector Subtract( FloatComplexVector a, FloatComplexVector b ) { Check( a, b ); FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] - b[i]; return r; }
    public static FloatComplexVector Multiply( FloatComplexVector a, FloatComplexVector b ) { Check( a, b ); FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] * b[i]; return r; }
    public static FloatComplexVector Divide( FloatComplexVector a, FloatComplexVector b ) { Check( a, b ); FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] / b[i]; return r; }
    public static FloatComplexVector Add( FloatComplexVector a, FloatComplex s ) { FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] + s; return r; }
    public static FloatComplexVector Subtract( FloatComplexVector a, FloatComplex s ) { FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] - s; return r; }
    public static FloatComplexVector Multiply( FloatComplexVector a, FloatComplex s ) { FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] * s; return r; }
    public static FloatComplexVector Divide( FloatComplexVector a, FloatComplex s ) { FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] / s; return r; }
    public static FloatComplexVector Add( FloatComplex s, FloatComplexVector a ) { return Add( a, s ); }
    public static FloatComplexVector Subtract( FloatComplex s, FloatComplexVector a ) { FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = s - a[i]; return r; }
    public static FloatComplexVector Multiply( FloatComplex s, FloatComplexVector a ) { return Multiply( a, s ); }
    public static FloatComplexVector Divide( FloatComplex s, FloatComplexVector a ) { FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = s / a[i]; return r; }
    public static FloatComplexVector Negate( FloatComplexVector a ) { FloatComplexVector r = new FloatComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = -a[i]; return r; }

    public static FloatComplexVector operator +( FloatComplexVector a, FloatComplexVector b ) { return Add( a, b ); }
    public static FloatComplexVector operator -( FloatComplexVector a, FloatComplexVector b ) { return Subtract( a, b ); }
    public static FloatComplexVector operator *( FloatComplexVector a, FloatComplexVector b ) { return Multiply( a, b ); }
    public static FloatComplexVector operator /( FloatComplexVector a, FloatComplexVector b ) { return Divide( a, b ); }
    public static FloatComplexVector operator +( FloatComplexVector a, FloatComplex s ) { return Add( a, s ); }
    public static FloatComplexVector operator -( FloatComplexVector a, FloatComplex s ) { return Subtract( a, s ); }
    public static FloatComplexVector operator *( FloatComplexVector a, FloatComplex s ) { return Multiply( a, s ); }
    public static FloatComplexVector operator /( FloatComplexVector a, FloatComplex s ) { return Divide( a, s ); }
    public static FloatComplexVector operator +( FloatComplex s, FloatComplexVector a ) { return Add( s, a ); }
    public static FloatComplexVector operator -( FloatComplex s, FloatComplexVector a ) { return Subtract( s, a ); }
    public static FloatComplexVector operator *( FloatComplex s, FloatComplexVector a ) { return Multiply( s, a ); }
    public static FloatComplexVector operator /( FloatComplex s, FloatComplexVector a ) { return Divide( s, a ); }
    public static FloatComplexVector operator -( FloatComplexVector a ) { return Negate( a ); }
    public static bool operator ==( FloatComplexVector a, FloatComplexVector b ) { return ReferenceEquals( a, b ) || ( (object)a != null && a.Equals( b ) ); }
    public static bool operator !=( FloatComplexVector a, FloatComplexVector b ) { return !( a == b ); }
    public static FloatComplexVector operator ++( FloatComplexVector a ) { return Add( a, (FloatComplex)1 ); }
    public static FloatComplexVector operator --( FloatComplexVector a ) { return Subtract( a, (FloatComplex)1 ); }

    // The three-argument forms write into result, which may be a view.
    public static void Add( FloatComplexVector a, FloatComplexVector b, FloatComplexVector result ) { result.Set( Add( a, b ) ); }
    public static void Subtract( FloatComplexVector a, FloatComplexVector b, FloatComplexVector result ) { result.Set( Subtract( a, b ) ); }
    public static void Multiply( FloatComplexVector a, FloatComplexVector b, FloatComplexVector result ) { result.Set( Multiply( a, b ) ); }
    public static void Divide( FloatComplexVector a, FloatComplexVector b, FloatComplexVector result ) { result.Set( Divide( a, b ) ); }
    public static void Add( FloatComplexVector a, FloatComplex s, FloatComplexVector result ) { result.Set( Add( a, s ) ); }
    public static void Subtract( FloatComplexVector a, FloatComplex s, FloatComplexVector result ) { result.Set( Subtract( a, s ) ); }
    public static void Multiply( FloatComplexVector a, FloatComplex s, FloatComplexVector result ) { result.Set( Multiply( a, s ) ); }
    public static void Divide( FloatComplexVector a, FloatComplex s, FloatComplexVector result ) { result.Set( Divide( a, s ) ); }
    public static void Add( FloatComplex s, FloatComplexVector a, FloatComplexVector result ) { result.Set( Add( s, a ) ); }
    public static void Subtract( FloatComplex s, FloatComplexVector a, FloatComplexVector result ) { result.Set( Subtract( s, a ) ); }
    public static void Multiply( FloatComplex s, FloatComplexVector a, FloatComplexVector result ) { result.Set( Multiply( s, a ) ); }
    public static void Divide( FloatComplex s, FloatComplexVector a, FloatComplexVector result ) { result.Set( Divide( s, a ) ); }
  }
}
