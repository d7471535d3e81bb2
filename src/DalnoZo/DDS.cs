/*
 * Decodes DXT1 and DXT3 block-compressed textures into a flat 32-bit BGRA byte array. LoadDDS
 * reads and checks the DDS header, picks the format from the FourCC code and hands the same
 * reader, now at the pixel data, to LoadDXT. LoadDXT can also be called directly when the size and
 * format are already known. Rows are stored bottom row first, so the image's top row ends up last
 * in the array.
 */
using System;
using System.Drawing;
using System.IO;

namespace DalnoZo
{
  public static class DDS
  {
    /// <summary>
    /// Bit values of the header's pixel-format flags field; LoadDDS tests only DDPF_FOURCC.
    /// </summary>
    [Flags()] public enum DDSPixelFormatFlags: uint
    {
      DDPF_ALPHAPIXELS = 0x1,
      DDPF_ALPHA = 0x2,
      DDPF_FOURCC = 0x4,
      DDPF_RGB = 0x40,
      DDPF_YUV = 0x200,
      DDPF_LUMINANCE = 0x20000
    }
    
    public enum PixelFormat { DXT1, DXT3 }
    
    /// <summary>
    /// Reads one 4x4 block after another, left to right, then top to bottom, and writes 4 bytes per
    /// pixel; Alpha comes back true for both formats.
    /// </summary>
    public static byte[] LoadDXT( BinaryReader Reader, uint Width, uint Height, PixelFormat PixelFormat, out bool Alpha )
    {
      // Keeps Width*Height*4 within int range so the array size below cannot overflow; the limit
      // is int.MaxValue/4 = 536,870,911 pixels.
      if( (ulong)Width * Height > int.MaxValue / 4 )
        throw new InvalidDataException();
      
      // Partial blocks round up: a 5x3 image needs 2x1 blocks, and their pixels outside the image
      // are decoded but dropped.
      uint Blocks_X = ( Width + 3 ) / 4;
      uint Blocks_Y = ( Height + 3 ) / 4;
      
      // A DXT3 block has 8 bytes of explicit alpha before its 8-byte colour block, so the 5x3
      // example needs 16 bytes as DXT1 and 32 as DXT3.
      ulong BlockBytes = (ulong)Blocks_X * Blocks_Y * ( PixelFormat == PixelFormat.DXT3 ? 16UL : 8UL );
      Stream BaseStream = Reader.BaseStream;
      
      // Only a seekable stream can be checked for enough remaining bytes before decoding starts.
      if( BaseStream.CanSeek && BaseStream.Position <= BaseStream.Length && (ulong)( BaseStream.Length - BaseStream.Position ) < BlockBytes )
        throw new EndOfStreamException();
      
      byte[] ImageData = new byte[Width * Height * 4];
      
      for( int Block_Y = 0; Block_Y < Blocks_Y; Block_Y++ )
      {
        for( int Block_X = 0; Block_X < Blocks_X; Block_X++ )
        {
          uint[] Alphas = null;
          
          if( PixelFormat == PixelFormat.DXT3 )
          {
            Alphas = new uint[2];
            Alphas[0] = Utility.ReadUInt32( Reader, false );
            Alphas[1] = Utility.ReadUInt32( Reader, false );
          }
          
          int X = Block_X * 4;
          int Y = Block_Y * 4;
          
          ushort[] Color = new ushort[2];
          byte[] A = new byte[4]; // Alpha
          byte[] R = new byte[4]; // Red
          byte[] G = new byte[4]; // Green
          byte[] B = new byte[4]; // Blue
          
          for( int Color_i = 0; Color_i < Color.Length; Color_i++ )
          {
            Color[Color_i] = Utility.ReadUInt16( Reader, false );
            
            A[Color_i] = 255;
            // Expands each 5:6:5 endpoint to 8 bits per channel by scaling to 255; for example,
            // red 16 gives 16*255/31 = 131.
            R[Color_i] = (byte)( ( ( Color[Color_i] >> 11 ) & 31 ) * 255 / 31 );
            G[Color_i] = (byte)( ( ( Color[Color_i] >> 5 ) & 63 ) * 255 / 63 );
            B[Color_i] = (byte)( ( Color[Color_i] & 31 ) * 255 / 31 );
          }
          
          // Four-colour mode puts the two extra colours one third and two thirds of the way
          // between the endpoints, so red 255 and 0 give 170 and 85. DXT3 uses this mode whatever
          // the endpoint order.
          if( PixelFormat == PixelFormat.DXT3 || Color[0] > Color[1])
          {
            A[2] = 255;
            R[2] = (byte)( ( 2 * R[0] + R[1] ) / 3 );
            G[2] = (byte)( ( 2 * G[0] + G[1] ) / 3 );
            B[2] = (byte)( ( 2 * B[0] + B[1] ) / 3 );
            
            A[3] = 255;
            R[3] = (byte)( ( R[0] + 2 * R[1] ) / 3 );
            G[3] = (byte)( ( G[0] + 2 * G[1] ) / 3 );
            B[3] = (byte)( ( B[0] + 2 * B[1] ) / 3 );
          }
          else
          {
            // Three-colour mode is taken only by DXT1 when the first endpoint is not greater:
            // index 2 is the midpoint and index 3 is fully transparent black.
            A[2] = 255;
            R[2] = (byte)( ( R[0] + R[1] ) / 2 );
            G[2] = (byte)( ( G[0] + G[1] ) / 2 );
            B[2] = (byte)( ( B[0] + B[1] ) / 2 );
            
            A[3] = 0;
            R[3] = 0;
            G[3] = 0;
            B[3] = 0;
          }
          
          uint Indexes = Utility.ReadUInt32( Reader, false );
          
          // x is the row and y the column within the block; each pixel takes two bits of Indexes,
          // starting at the low bits for the top-left pixel.
          for( int x = 0; x < 4; x++ )
          {
            for( int y = 0; y < 4; y++ )
            {
              uint Index = ( ( Indexes >> ( 2 * ( 4 * x + y ) ) ) & 3 );
              
              if( X + y < Width && Y + x < Height )
              {
                byte[] BGRA;
                
                if( PixelFormat == PixelFormat.DXT3 )
                {
                  // Four alpha bits per pixel: row 2, column 3 is pixel 11 at bit 44, which is
                  // bits 12 to 15 of the second word; a value of 15 maps to 255.
                  int Bit_i = 4 * ( 4 * x + y );
                  byte AlphaValue = (byte)( ( ( Alphas[Bit_i / 32] >> ( Bit_i % 32 ) ) & 0xF ) * 255 / 15 );
                  BGRA = new byte[]{ B[Index], G[Index], R[Index], AlphaValue };
                }
                else
                {
                  BGRA = new byte[]{ B[Index], G[Index], R[Index], A[Index] };
                }
                
                // Height - 1 - row flips the destination row, and the bytes go in blue, green,
                // red, alpha order.
                ImageData[4 * ( ( X + y ) + ( ( Height - 1 - ( Y + x ) ) * Width ) ) + 0] = BGRA[0];
                ImageData[4 * ( ( X + y ) + ( ( Height - 1 - ( Y + x ) ) * Width ) ) + 1] = BGRA[1];
                ImageData[4 * ( ( X + y ) + ( ( Height - 1 - ( Y + x ) ) * Width ) ) + 2] = BGRA[2];
                ImageData[4 * ( ( X + y ) + ( ( Height - 1 - ( Y + x ) ) * Width ) ) + 3] = BGRA[3];
              }
            }
          }
        }
      }
      
      Alpha = true;
      
      return ImageData;
    }
    
    public static byte[] LoadDDS( BinaryReader Reader, out uint Width, out uint Height, out PixelFormat PixelFormat, out bool Alpha )
    {
      // Every header field is read in file order to move the reader to the pixel data; most of the
      // values are not used afterwards.
      uint Identifier = Utility.ReadUInt32( Reader, false );
      
      if( Identifier != 0x20534444 ) // DDS_MAGIC = (('D'  | 'D' << 8 | 'S' << 16 | ' ' << 24))
        throw new InvalidDataException();
      
      uint dwSize = Utility.ReadUInt32( Reader, false );
      uint dwFlags = Utility.ReadUInt32( Reader, false );
      uint dwHeight = Utility.ReadUInt32( Reader, false );
      uint dwWidth = Utility.ReadUInt32( Reader, false );
      uint dwLinearSize = Utility.ReadUInt32( Reader, false );
      uint dwDepth = Utility.ReadUInt32( Reader, false );
      uint dwMipmapCount = Utility.ReadUInt32( Reader, false );
      uint[] dwReserved1 = new uint[11];
      
      for( int dwReserved1_i = 0; dwReserved1_i < dwReserved1.Length; dwReserved1_i++ )
      {
        dwReserved1[dwReserved1_i] = Utility.ReadUInt32( Reader, false );
      }
      
      uint pf_dwSize = Utility.ReadUInt32( Reader, false );
      DDSPixelFormatFlags pf_dwFlags = (DDSPixelFormatFlags)Utility.ReadUInt32( Reader, false );
      string pf_dwFourCC = Utility.ReadFourCC( Reader, false );
      uint pf_dwRGBBitCount = Utility.ReadUInt32( Reader, false );
      uint pf_dwRBitMask = Utility.ReadUInt32( Reader, false );
      uint pf_dwGBitMask = Utility.ReadUInt32( Reader, false );
      uint pf_dwBBitMask = Utility.ReadUInt32( Reader, false );
      uint pf_dwABitMask = Utility.ReadUInt32( Reader, false );
      uint dwCaps = Utility.ReadUInt32( Reader, false );
      uint dwCaps2 = Utility.ReadUInt32( Reader, false );
      uint dwCaps3 = Utility.ReadUInt32( Reader, false );
      uint dwCaps4 = Utility.ReadUInt32( Reader, false );
      
      uint dwReserved2 = Utility.ReadUInt32( Reader, false );
      
      // Only FourCC-compressed data is accepted, and of that only DXT1 and DXT3; only the first
      // image is decoded, so mip levels after it stay unread.
      if( ( pf_dwFlags & DDSPixelFormatFlags.DDPF_FOURCC ) == 0 )
        throw new InvalidDataException();
      
      PixelFormat Format;
      
      if( pf_dwFourCC == "DXT1" )
        Format = PixelFormat.DXT1;
      else if( pf_dwFourCC == "DXT3" )
        Format = PixelFormat.DXT3;
      else
        throw new InvalidDataException();
      
      Width = dwWidth;
      Height = dwHeight;
      PixelFormat = Format;
      
      return LoadDXT( Reader, dwWidth, dwHeight, Format, out Alpha );
    }
  }
}
