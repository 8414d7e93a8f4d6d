/*
 * Reads and writes a run-length format in which each chunk starts with a header byte. A header of
 * 0 to 127 means that value plus one literal bytes follow, and 129 to 255 means one byte repeated
 * 2 to 128 times. DecodeChunk expands one chunk into a caller's buffer and returns the count
 * produced, which the caller uses to advance its offset. EncodeChunk writes at most one chunk for
 * the first 128 bytes of a range. EncodeChunk2 splits a whole range into literal and repeat chunks
 * through FlushBuffer. Both encoders return the bytes written, measured from the stream's
 * Position.
 */
namespace PsdLib {
  using System.IO;

  public class RleCodec {
    // A chunk is either a single repeated byte ie: 0xF0
    // or a string of different bytes ie: 4,3,2,4


    public static int DecodeChunk(Stream reader, byte[] destinationBuffer, int bufferOffset) {
      int decompressedCount = 0;
      int b = reader.ReadByte();

      // If a chunk does not encode repetitions it begins 
      // with a byte in the range 0 to 127
      const int CHUNK_1_MAX = 128; // 0x80
      // At end of stream ReadByte gives -1, so the count becomes 0, nothing is read and 0 is
      // returned.
      if (b < CHUNK_1_MAX) {
          decompressedCount = b + 1;
          CheckCapacity(destinationBuffer, bufferOffset, decompressedCount);
          reader.Read(destinationBuffer, bufferOffset, decompressedCount);
          return decompressedCount; // exit

      } else if (b > CHUNK_1_MAX) {
          // If a chunk encodes repetitions, it begins with a byte in 
          // the range 129 to 255

          // repeats 2 to 128 times
          decompressedCount = (b ^ 0xFF) + 2; // ie. 255 becomes 2
          // Header 129 gives (129 ^ 255) + 2 = 128.
          CheckCapacity(destinationBuffer, bufferOffset, decompressedCount);
          
          byte value = (byte) reader.ReadByte();
          for (int i = 0; i < decompressedCount; i++) {
              destinationBuffer[bufferOffset + i] = value;
          }
          
          return decompressedCount;
      }

      // Header 128 ends here with 0, and no value byte is read.
      return decompressedCount;
    }

    private static void CheckCapacity(byte[] destinationBuffer, int bufferOffset, int count) {
      // Runs before any bytes are stored, so a run longer than the space left never writes into
      // the buffer.
      if (destinationBuffer == null || bufferOffset < 0 || bufferOffset > destinationBuffer.Length
          || count > destinationBuffer.Length - bufferOffset) {
        throw new InvalidDataException("RLE run exceeds the destination buffer.");
      }
    }

    public static int EncodeChunk(Stream writer, byte[] data, long startPos, long length) {
      long originalPosition = writer.Position;

	    // One header can describe at most 128 bytes.
	    int originalLength = length > 128 ? 128 : (int)length;
      
      if (originalLength > 0) {

        length    -= originalLength;

        byte value = data[startPos];

        // Are they all the same?
        bool allBytesMatch = true;
        for (int i = (int)(startPos + 1); i < startPos + originalLength; i++) {
          if (data[i] != value) {
            allBytesMatch = false; break;
          }
        }

        if (allBytesMatch) {
          // Subtraction binds tighter than ^, so this is (n - 2) ^ 0xFF: n = 128 gives 129 and n =
          // 1 gives a low byte of 0, which decodes as a one-byte literal.
          int countByte = originalLength - 2 ^ 0xFF;
          writer.WriteByte((byte)countByte);
          writer.WriteByte(value);
        } else {
	        writer.WriteByte((byte)(originalLength - 1));
	        writer.Write(data, (int)startPos, originalLength);
        }
      
      }

      return (int)(writer.Position - originalPosition);
    }

    public static int EncodeChunk2(Stream writer, byte[] data, long startPos, long length) {
      long originalPosition = writer.Position;

      // Experimental RLE
      long position = startPos;
      bool compress = false;
      
      const int MAX_CHUNK_SIZE = 128;
      byte[] buffer = new byte[MAX_CHUNK_SIZE];
      int bufferPosition = 0;
      
      while (position < startPos + length) {

	      bool compressBuffer = false;

	      if (position >= data.Length) break;
	      byte pixel = data[position];
	      position++;

	      // The first byte starts a literal, and a second byte equal to the first switches to a
	      // repeat run.
	      switch(bufferPosition) {
	        case 0:
		        compress = false;
		        buffer[bufferPosition++] = pixel;
		        break;
	        
	        case 1:
		        compress = (buffer[0] == pixel);
		        buffer[bufferPosition++] = pixel;
		        break;
	         
	        default:
		        // The current pixel is not stored, and it is read again after the flush.
		        if (bufferPosition == buffer.Length) {
              compressBuffer = true;
		        } else {
		          byte lastValue = buffer[bufferPosition - 1];
		          
		          if (compress) {
			          if (pixel == lastValue) {
			            buffer[bufferPosition++] = pixel;
			          } else {
			            compressBuffer = true;
			          }
		          } else {
		            
			          // Three equal bytes end a literal. For A,B,C,C,C the buffer drops the two
			          // stored Cs and flushes A,B, and position returns to the first C.
			          if (
				          pixel == lastValue 
				          && bufferPosition >= 2 
				          && pixel == buffer[bufferPosition - 2]
			            ) {
	                  
			            bufferPosition -= 2;
			            position -= 2;
			            compressBuffer = true;

			          } else {
                  buffer[bufferPosition++] = pixel;
			          }
		          }
	            
		        }
		        
		        break;
	      }
	      
      
	      if (compressBuffer) {
	        FlushBuffer(writer, buffer, bufferPosition, compress);

	        compress = false;
	        bufferPosition = 0;
	        
	        // Steps back so the byte that caused the flush starts the next chunk.
	        position--;
	      }
      }
      
      // Write out the rest of the buffer
      if (bufferPosition > 0) {
        FlushBuffer(writer, buffer, bufferPosition, compress);
      }

	    return (int)(writer.Position - originalPosition);
    }
    
    private static void FlushBuffer(Stream writer, byte[] buffer, int bufferPosition, bool compress) {
      if (compress) {
	      // For 3 bytes, -(3 - 1) is stored as 254, which decodes as (254 ^ 255) + 2 = 3.
	      writer.WriteByte((byte)-(bufferPosition - 1));
	      writer.WriteByte(buffer[0]);
      }
      else {
	      writer.WriteByte((byte)(bufferPosition - 1));
	      writer.Write(buffer, 0, bufferPosition);
      }
    }


    public static void WriteRleChunk(Stream writer, byte[] data) {
    }
  }
}
