/*
 * Converts camera frames to and from uncompressed Windows BMP files. FrameToBmpFile fills the two
 * header structs from the frame and writes them field by field. For 8-bit frames it then writes
 * the 256-entry gray palette that the static constructor builds, followed by the pixel rows
 * flipped bottom-up into 4-byte-padded rows. FileBmpToFrame reads the same headers through the
 * Read helpers, seeks to the pixel offset and undoes the flip and the padding into a packed
 * top-down buffer. Both sides size rows with FileRowBytes, and both catch every exception, log it
 * and return a failure value instead of throwing.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace LayoutEFbis
{
    public static class BitmapUtilities
    {
        /// <summary>
        /// Frame sizes, numbered as SVSConnectionHandler.SetFrame and ParamsTable.GetResolutionString
        /// take them.
        /// </summary>
        public enum Resolution
        {
            RES_640_480 = 0,
            RES_320_240 = 1,
            RES_160_120 = 2,
        }

        /// <summary>
        /// FramePixel holds rows top-down and packed, FrameWidth*FrameBPP bytes per row, with no
        /// padding. FrameToBmpFile reads only width, height, BPP and FramePixel. FileBmpToFrame
        /// fills only those four fields and SizeImg, leaving TipoFrame, SizeBuffer and ratioXY at
        /// their defaults.
        /// </summary>
        public struct SVSFrame
        {
            //** TipoFrame: tipo di formato immagine
            public int TipoFrame;
            //** FrameWidth: larghezza immagine
            public uint FrameWidth;
            //** FrameHeight: altezza immagine
            public uint FrameHeight;
            //** FrameBPP: byte per pixel
            public uint FrameBPP;
            //** FrameSizeImg: dimensione immagine
            public long SizeImg;
            //** ImgSizeBuffer: dimensione buffer immagine
            public long SizeBuffer;
            //** Rapporto tra FrameWidth e FrameHeight
            public double ratioXY;
            //** Buffer dei pixel immagine
            public byte[] FramePixel;
        }

        /// <summary>
        /// The byte layout comes from the order of the BinaryWriter and BinaryReader calls, not
        /// from struct marshalling. The fields take 2+4+4+4 = 14 bytes, little-endian, which is the
        /// size the offset arithmetic in FrameToBmpFile counts.
        /// </summary>
        private struct WINBITMAPFILEHEADER
        {
            public UInt16 FileType;
            public UInt32 FileSize;
            public UInt32 Reserverd;
            public UInt32 BitmapOffset;
        };

        /// <summary>
        /// Written and read in declaration order, the fields take 3*4 + 2*2 + 6*4 = 40 bytes. That
        /// matches the BitmapInfoHeaderSize of 40 that FrameToBmpFile sets and the 40 in its offset
        /// sums.
        /// </summary>
        private struct WINBITMAPINFOHEADER
        {
            //**4 bytes**//
            public UInt32 BitmapInfoHeaderSize;
            //**4 bytes**//
            public UInt32 BitmapWidth;
            //**4 bytes**//
            public UInt32 BitmapHeight;
            //**2 bytes**//
            public UInt16 Planes;
            //**2 bytes**//
            public UInt16 BitPerPixel;
            //**4 bytes**//
            public UInt32 Compression;
            //**4 bytes**//
            public UInt32 ImageSize;
            //**4 bytes**//
            public UInt32 XPixelPerMeter;
            //**4 bytes**//
            public UInt32 YPixelPerMeter;
            //**4 bytes**//
            public UInt32 ColorUsed;
            //**4 bytes**//
            public UInt32 ColorImportant;
        };

        static byte[] palette;
        /// <summary>
        /// Runs once, before the first use of the class, so FrameToBmpFile can write the shared
        /// palette without building it again for each file.
        /// </summary>
        static BitmapUtilities()
        {
            palette = new byte[1024];
            palette = Generate256GrayPalette();
        }

        // 256 colors (gray palette r=g=b, required for mono image)
        private static byte[] Generate256GrayPalette()
        {
            // Each of the 256 entries takes 4 bytes, so the table is 1024 bytes. All four bytes of
            // entry i are set to i, so pixel value 200 maps to the entry 200,200,200,200 and the
            // image shows as gray levels.
            byte[] Palette = new byte[1024];
            for (int i = 0; i < 256; i++)
            {
                Palette[4 * i + 0] = (byte)(1 * i);
                Palette[4 * i + 1] = (byte)(1 * i);
                Palette[4 * i + 2] = (byte)(1 * i);
                Palette[4 * i + 3] = (byte)(1 * i);
            }
            return Palette;
        }

        /// <summary>
        /// Emits the 14 header bytes in BMP order and always returns 0. FrameToBmpFile writes the
        /// same sequence inline.
        /// </summary>
        private static int WriteWinBitmapFileHeader(ref BinaryWriter fd, ref WINBITMAPFILEHEADER fileHeader)
        {
            fd.Write(fileHeader.FileType);
            fd.Write(fileHeader.FileSize);
            fd.Write(fileHeader.Reserverd);
            fd.Write(fileHeader.BitmapOffset);
            return 0;
        }

        /// <summary>
        /// Consumes the next 14 bytes, so it must run at the start of the stream and before
        /// ReadWinBitmapInfoHeader. The values are stored as read.
        /// </summary>
        private static int ReadWinBitmapFileHeader(ref BinaryReader fd, ref WINBITMAPFILEHEADER fileHeader)
        {
            fileHeader.FileType = fd.ReadUInt16();
            fileHeader.FileSize = fd.ReadUInt32();
            fileHeader.Reserverd = fd.ReadUInt32();
            fileHeader.BitmapOffset = fd.ReadUInt32();
            return 0;
        }

        private static int WriteWinBitmapInfoHeader(ref BinaryWriter fd, ref WINBITMAPINFOHEADER infoHeader)
        {
            fd.Write(infoHeader.BitmapInfoHeaderSize);
            fd.Write(infoHeader.BitmapWidth);
            fd.Write(infoHeader.BitmapHeight);
            fd.Write(infoHeader.Planes);
            fd.Write(infoHeader.BitPerPixel);
            fd.Write(infoHeader.Compression);
            fd.Write(infoHeader.ImageSize);
            fd.Write(infoHeader.XPixelPerMeter);
            fd.Write(infoHeader.YPixelPerMeter);
            fd.Write(infoHeader.ColorUsed);
            fd.Write(infoHeader.ColorImportant);
            return 0;
        }

        /// <summary>
        /// Reads exactly 40 bytes whatever BitmapInfoHeaderSize says. FileBmpToFrame then seeks to
        /// BitmapOffset, so any longer header or a palette is skipped over.
        /// </summary>
        private static int ReadWinBitmapInfoHeader(ref BinaryReader fd, ref WINBITMAPINFOHEADER infoHeader)
        {
            infoHeader.BitmapInfoHeaderSize = fd.ReadUInt32();
            infoHeader.BitmapWidth = fd.ReadUInt32();
            infoHeader.BitmapHeight = fd.ReadUInt32();
            infoHeader.Planes = fd.ReadUInt16();
            infoHeader.BitPerPixel = fd.ReadUInt16();
            infoHeader.Compression = fd.ReadUInt32();
            infoHeader.ImageSize = fd.ReadUInt32();
            infoHeader.XPixelPerMeter = fd.ReadUInt32();
            infoHeader.YPixelPerMeter = fd.ReadUInt32();
            infoHeader.ColorUsed = fd.ReadUInt32();
            infoHeader.ColorImportant = fd.ReadUInt32();
            return 0;
        }

        /// <summary>
        /// The bytes a row of the frame takes in a BMP file: Width*BPP padded to a multiple of 4.
        /// </summary>
        private static int FileRowBytes(SVSFrame frame)
        {
            // Rounds Width*BPP up to the next multiple of 4. For example, width 321 at 3 bytes per
            // pixel gives 963, then (963+3)/4*4 = 964. A width of 640 at 1 byte stays 640.
            return (int)(frame.FrameWidth * frame.FrameBPP + 3) / 4 * 4;
        }

        private static int WritePalette(BinaryWriter fd, byte[] palette)
        {
            fd.Write(palette);
            return 0;
        }

        /// <summary>
        /// Scrive un'immagine acquisita da telecamera in un file .BMP
        /// </summary>
        /// <param name="frame">
        /// Immagine da scrivere
        /// </param>
        /// <param name="fileName">
        /// Nome del file
        /// </param>
        /// <returns>
        /// Codice di errore
        /// </returns>
        public static int FrameToBmpFile(SVSFrame frame, string fileName)
        {
            try
            {
                WINBITMAPFILEHEADER bmphdr;
                WINBITMAPINFOHEADER bmpinfohdr;

                bmpinfohdr.BitmapInfoHeaderSize = 40;
                bmpinfohdr.BitmapWidth = frame.FrameWidth;
                bmpinfohdr.BitmapHeight = frame.FrameHeight;
                bmpinfohdr.Planes = 1;
                // Converts bytes per pixel to bits, so 1 becomes 8 and 3 becomes 24. Only a result
                // of 8 makes the code below add a palette.
                bmpinfohdr.BitPerPixel = (UInt16)(frame.FrameBPP * 8);
                bmpinfohdr.Compression = 0;
                // Uses uint arithmetic. Each row is padded to a multiple of 4 bytes. For example,
                // 640*480*1 = 307200 bytes.
                bmpinfohdr.ImageSize = (uint)FileRowBytes(frame) * frame.FrameHeight;
                bmpinfohdr.XPixelPerMeter = 0;
                bmpinfohdr.YPixelPerMeter = 0;
                bmpinfohdr.ColorUsed = 0;
                bmpinfohdr.ColorImportant = 0;

                // Written little-endian, 0x4D42 puts the bytes 'B' then 'M' at the start of the
                // file.
                bmphdr.FileType = 0x4D42;
                // Only 8-bit images carry the 1024-byte palette, so their pixels start at
                // 14+40+1024 = 1078; for all other depths they start at 54. A 640x480 8-bit frame
                // gives FileSize 1078 + 307200 = 308278.
                if (bmpinfohdr.BitPerPixel == 8)
                {
                    bmphdr.FileSize = 14 + 40 + 1024 + bmpinfohdr.ImageSize;
                    bmphdr.BitmapOffset = 14 + 40 + 1024;
                }
                else
                {
                    bmphdr.FileSize = 14 + 40 + 0 + bmpinfohdr.ImageSize;
                    bmphdr.BitmapOffset = 14 + 40 + 0;
                }
                bmphdr.Reserverd = 0;


                // FileShare.ReadWrite lets other handles keep reading or writing the file while it
                // is being written.
                using (FileStream fs = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (BinaryWriter wr = new BinaryWriter(fs))
                    {
                        // Scrittura dati
                        // Header
                        wr.Write(bmphdr.FileType);
                        wr.Write(bmphdr.FileSize);
                        wr.Write(bmphdr.Reserverd);
                        wr.Write(bmphdr.BitmapOffset);
                        // Info
                        wr.Write(bmpinfohdr.BitmapInfoHeaderSize);
                        wr.Write(bmpinfohdr.BitmapWidth);
                        wr.Write(bmpinfohdr.BitmapHeight);
                        wr.Write(bmpinfohdr.Planes);
                        wr.Write(bmpinfohdr.BitPerPixel);
                        wr.Write(bmpinfohdr.Compression);
                        wr.Write(bmpinfohdr.ImageSize);
                        // Resolution
                        wr.Write(bmpinfohdr.XPixelPerMeter);
                        wr.Write(bmpinfohdr.YPixelPerMeter);
                        // Color used
                        wr.Write(bmpinfohdr.ColorUsed);
                        wr.Write(bmpinfohdr.ColorImportant);
                        if (bmpinfohdr.BitPerPixel == 8)
                        {
                            // Palette
                            WritePalette(wr, palette);
                        }

                        // Image
                        wr.Seek((int)bmphdr.BitmapOffset, SeekOrigin.Begin);
                        // Sized from the header, padding included.
                        byte[] tmp = new byte[bmpinfohdr.ImageSize];
                        // k is the start of the current padded row inside tmp, and it advances by
                        // fileRowBytes after each row.
                        int k = 0;
                        // BMP rows are stored bottom-up, so the last frame row is written first.
                        // This loop copies Width*BPP bytes per row and leaves the padding zero.
                        int rowBytes = (int)(bmpinfohdr.BitmapWidth * frame.FrameBPP);
                        int fileRowBytes = FileRowBytes(frame);
                        // For 640x480 8-bit, frame row 479 goes to tmp[0..639], row 478 goes to
                        // tmp[640..1279], and row 0 ends at tmp[306560..307199].
                        for (int i = ((int)bmpinfohdr.BitmapHeight - 1); i >= 0; i--)
                        {
                            for (int j = 0; j < rowBytes; j++)
                            {
                                // FramePixel must hold at least Height*Width*BPP bytes. A shorter
                                // or null buffer throws here, and the catch below turns that into
                                // -1.
                                tmp[j + k] = frame.FramePixel[i * rowBytes + j];
                            }
                            k += fileRowBytes;
                        }
                        wr.Write(tmp);
                    }
                }

                return 0;
            }
            catch (Exception e)
            {
                // Any exception, from opening the file through writing, is logged and reported on
                // the console, and the method returns -1. Bytes written before the failure stay in
                // the file.
                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage(e);
                Console.WriteLine("Errore in scrittura: " + e);
                return (-1);
            }
        }

        /// <summary>
        /// Converte un file .BMP in un'immagine SVSGui
        /// </summary>
        public static SVSFrame FileBmpToFrame(string fileName)
        {
            // The structs start zeroed, so a failure before the headers are read returns a frame
            // with zero sizes and a null FramePixel.
            WINBITMAPFILEHEADER bmphdr = new WINBITMAPFILEHEADER();
            WINBITMAPINFOHEADER bmpinfohdr = new WINBITMAPINFOHEADER();
            SVSFrame ret = new SVSFrame();
            try
            {
                FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                BinaryReader r = new BinaryReader(fs);

                ReadWinBitmapFileHeader(ref r, ref bmphdr);
                ReadWinBitmapInfoHeader(ref r, ref bmpinfohdr);


                ret.FrameWidth = bmpinfohdr.BitmapWidth;
                ret.FrameHeight = bmpinfohdr.BitmapHeight;
                // Integer division turns bits into bytes, so 24 gives 3 and 8 gives 1.
                ret.FrameBPP = (UInt16)(bmpinfohdr.BitPerPixel / 8);
                // For example, a 640x480 8-bit file gives 307200.
                ret.SizeImg = ret.FrameWidth * ret.FrameHeight * ret.FrameBPP;
                ret.FramePixel = new byte[ret.SizeImg];
                // Skips the palette of 8-bit files and any header bytes beyond the 40 read, so
                // reading starts at the first stored pixel row.
                fs.Seek(bmphdr.BitmapOffset, SeekOrigin.Begin);
                int fileRowBytes = FileRowBytes(ret);
                // Holds the whole padded pixel area in one buffer, which a single Read call fills.
                byte[] tmp = new byte[fileRowBytes * ret.FrameHeight];
                r.Read(tmp, 0, tmp.Length);
                int k = 0;
                // Flips the bottom-up file rows into top-down order. Like the writer, it moves
                // Width*BPP bytes per row and skips the padding.
                int rowBytes = (int)(bmpinfohdr.BitmapWidth * ret.FrameBPP);
                for (int i = ((int)bmpinfohdr.BitmapHeight - 1); i >= 0; i--)
                {
                    for (int j = 0; j < rowBytes; j++)
                    {
                        // The source row i starts at i*fileRowBytes in the file buffer. For a
                        // 640x480 8-bit file, stored row 479 fills FramePixel[0..639], so the top
                        // row of the frame comes first.
                        ret.FramePixel[j + k] = tmp[i * fileRowBytes + j];
                    }
                    k += rowBytes;
                }

                fs.Close();
                return ret;
            }
            catch (Exception e)
            {
                // The frame is returned with whatever fields were assigned before the exception,
                // so callers must check sizes and FramePixel rather than expect an error code.
                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage(e);
                Console.WriteLine("Errore in apertura file: " + e);
                return ret;
            }
        }
    }
}
