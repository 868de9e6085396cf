/*
 * Stores one JPEG image in a fixed 204800-byte area at the descriptor offset. Its frame offsets
 * and ratios live in the connect header held by ConnectSerializer. Reads take the frame values
 * from connect4 and load the whole area, returning null unless the data starts with the JPEG
 * marker bytes. Every write first updates connect4 and calls SerializeConnectHeader, then writes
 * the image area padded with zeros. When the descriptor check in the constructor fails, all three
 * methods do nothing, and Deserialize returns null.
 */
using Common.Logging;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal sealed class BrainImageSerializer : StreamSerializerBase, IDataSerializer<BrainImage>
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private static readonly string className = "BrainImageSerializer";
        private readonly Descriptor4 descriptor4;
        private readonly ConnectSerializer connectSerializer;
        private readonly bool isValidDescriptor;
        /// <summary>
        /// The area is always this size on disk, however long the image is.
        /// </summary>
        private const int maxImageSizeBytes = 204800;    //200 Kbytes

        public BrainImageSerializer(SafeStream stream, Descriptor4 descriptor4, ConnectSerializer connectSerializer)
            : base(stream)
        {
            this.descriptor4 = descriptor4;
            this.connectSerializer = connectSerializer;
            // Checked once in the constructor; every method returns early when this is false.
            this.isValidDescriptor = DescriptorHelper.Validate(descriptor4, "BRAINIMG");
        }

        public BrainImage Deserialize()
        {
            if (!isValidDescriptor)
            {
                return null;
            }

            try
            {
                // Frame values come from connect4 as it stands, so the connect header must already
                // be loaded for them to be meaningful.
                BrainImage brainImage = new BrainImage
                {
                    FrameOffsetX = connectSerializer.connect4.ImageFrameOffsetX,
                    FrameOffsetY = connectSerializer.connect4.ImageFrameOffsetY,
                    FrameRatioX = connectSerializer.connect4.ImageFrameRatioX,
                    FrameRatioY = connectSerializer.connect4.ImageFrameRatioY,
                    ImageData = new byte[maxImageSizeBytes]
                };

                // The whole area is read, so ImageData is always 204800 bytes long, including any
                // zero padding after the image.
                stream.SafeRead(descriptor4.Offset, brainImage.ImageData, maxImageSizeBytes);

                // check if it is really jpg image
                if (brainImage.ImageData[0] != 0xFF || brainImage.ImageData[1] != 0xD8 || brainImage.ImageData[2] != 0xFF)
                {
                    // An area cleared by SerializeEmptyValue starts with zeros, so it reads back
                    // as no image.
                    return null;
                }

                return brainImage;
            }
            catch (Exception e)
            {
                log.Error(className + "->Deserialize failed: " + e.Message);
                return null;
            }
        }

        public void Serialize(BrainImage brainImage, bool keepEntityStatus = false)
        {
            if (!isValidDescriptor)
            {
                return;
            }

            // Three leading zero bytes mean "clear the image". This check sits outside the try, so
            // ImageData must hold at least three bytes or the exception reaches the caller.
            if (brainImage.ImageData[0] == 0 && brainImage.ImageData[1] == 0 && brainImage.ImageData[2] == 0)
            {
                byte[] emptyImage = new byte[maxImageSizeBytes];
                Array.Clear(emptyImage, 0, emptyImage.Length);

                // The caller's entity is reset to the default frame, offset 0 and ratio 1, and
                // gets a zeroed buffer.
                brainImage.FrameOffsetX = 0;
                brainImage.FrameOffsetY = 0;
                brainImage.FrameRatioX = 1;
                brainImage.FrameRatioY = 1;
                brainImage.ImageData = emptyImage;

                connectSerializer.connect4.ImageFrameOffsetX = (float)brainImage.FrameOffsetX;
                connectSerializer.connect4.ImageFrameOffsetY = (float)brainImage.FrameOffsetY;
                connectSerializer.connect4.ImageFrameRatioX = (float)brainImage.FrameRatioX;
                connectSerializer.connect4.ImageFrameRatioY = (float)brainImage.FrameRatioY;
                // The header is written before the image area on every write path.
                connectSerializer.SerializeConnectHeader();

                stream.SafeWrite(this.descriptor4.Offset, brainImage.ImageData, maxImageSizeBytes);
            }
            else
            {
                // Unchanged entities are skipped here, while the clearing branch above runs
                // whatever the status.
                if (brainImage.EntityStatus == EntityStatus.Unchanged)
                {
                    return;
                }

                try
                {
                    // NaN values are replaced in the header only, offset by 0 and ratio by 1; the
                    // entity keeps its NaNs.
                    connectSerializer.connect4.ImageFrameOffsetX = double.IsNaN(brainImage.FrameOffsetX) ? 0.0f : (float)brainImage.FrameOffsetX;
                    connectSerializer.connect4.ImageFrameOffsetY = double.IsNaN(brainImage.FrameOffsetY) ? 0.0f : (float)brainImage.FrameOffsetY;
                    connectSerializer.connect4.ImageFrameRatioX = double.IsNaN(brainImage.FrameRatioX) ? 1.0f : (float)brainImage.FrameRatioX;
                    connectSerializer.connect4.ImageFrameRatioY = double.IsNaN(brainImage.FrameRatioY) ? 1.0f : (float)brainImage.FrameRatioY;
                    connectSerializer.SerializeConnectHeader();

                    // For example, a 150000-byte image is written whole and followed by 54800 zero
                    // bytes, while a 250000-byte image is cut to its first 204800 bytes.
                    int lenghtToWrite = Math.Min(brainImage.ImageData.Length, maxImageSizeBytes);
                    stream.SafeWrite(this.descriptor4.Offset, brainImage.ImageData, lenghtToWrite);
                    if (lenghtToWrite < maxImageSizeBytes)
                    {
                        // Zeros overwrite what is left of any longer image written earlier.
                        stream.SafeWrite(this.descriptor4.Offset + lenghtToWrite, new byte[maxImageSizeBytes - lenghtToWrite], (maxImageSizeBytes - lenghtToWrite));
                    }
                }
                catch (Exception e)
                {
                    log.Error(className + "->Serialize failed: " + e.Message);
                }
            }
        }

        public void SerializeEmptyValue()
        {
            if (!isValidDescriptor)
            {
                return;
            }

            try
            {
                // Resets the header frame to offset 0 and ratio 1, then zeroes the whole image
                // area.
                connectSerializer.connect4.ImageFrameOffsetX = 0.0f;
                connectSerializer.connect4.ImageFrameOffsetY = 0.0f;
                connectSerializer.connect4.ImageFrameRatioX = 1.0f;
                connectSerializer.connect4.ImageFrameRatioY = 1.0f;
                connectSerializer.SerializeConnectHeader();

                stream.SafeWrite(this.descriptor4.Offset, new byte[maxImageSizeBytes], maxImageSizeBytes);
            }
            catch (Exception e)
            {
                log.Error(className + "->SerializeEmptyValue failed: " + e.Message);
            }
        }
    }
}
