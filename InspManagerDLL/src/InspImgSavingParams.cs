using System;
using System.Globalization;
using System.Resources;
using System.Xml;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// Esta clase guarda los parámetros de la herramienta de guardado de imágenes lógica dentro del programa de inspección.
    /// Extiende a la clase general LogicalImgSaving.
    /// </summary>
    public class InspImgSavingParams : LogicalImgSaving
    {
        #region Atributos

        private int PARAMSDIM = 1;                                  // Tamaño de los parámetros que guarda la herramienta de inspección. Depende de la versión con la que funciona.
        private int positionInputTool;

        private const string ImageSavingModeNodeName = "image_saving_mode";
        private const string ImageSavingModeAdjustableNodeName = "image_saving_mode_adjustable";
        private const string ModeNodeName = "mode";
        private const string ToolPositionNodeName = "tool_position";
        private const string ShapeXNodeName = "shape_X";
        private const string ShapeYNodeName = "shape_Y";

        #endregion

        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public InspImgSavingParams()
        {
        }

        //------------------------------------------------------------------------------

        /// <summary>
        /// Carga los parámetros por defecto de la herramienta en el programa.
        /// </summary>
        public void InitializeDefaultParams()
        {
            ImgSavingMode = IMG_SAVING_MODES.ORIGINAL_IMAGES;
        }

        //------------------------------------------------------------------------------

        /// <summary>
        /// Determina cuantos bytes van a ocupar los parámetros de la herramienta en la versión mínima establecida.
        /// Si la versión tuviese una inferior, habría que añadir la correspondiente opción.
        /// </summary>
        /// <param name="version">Mínima versión</param>
        /// <returns>Bytes que ocupan los parámetros</returns>
        public int GetDim(string version)
        {
            // Versions between 3.0 and 4.0 match no branch, so the value from the previous call is
            // returned; it starts at 1.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                PARAMSDIM = 1;
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
                PARAMSDIM = 4;
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
                PARAMSDIM = 16;
            // The 4.0 size is 1 + 1 + 1 + 4 + 4 = 11 bytes if BSWrite stores a bool as 1 byte and
            // an int as 4. The 16 reserved here gives at least 5 spare bytes.
            return PARAMSDIM;
        }

        /// <summary>
        /// Obtiene los parámetros de la herramienta en un array de bytes. Para versiones inferiores a la 21.
        /// Además actualiza el contador para que en la siguiente iteración coja la posición correcta.
        /// </summary>
        /// <param name="stream">Array de bytes que contendrá los parámetros de la herramienta </param>
        /// <param name="offset">Contador que determina en que posición del array guardar los datos</param>
        /// <returns></returns>
        private bool GetParamsAsStream_21(ref byte[] stream, ref int offset)
        {
            //Comprobar la validez de los parametros
            if (stream == null || ((stream.Length) < (GetDim("2.1"))) || offset > (stream.Length - GetDim("2.1")))
            {
                throw new SVSToolException("Null stream or error in stream length", ToolType);
            }

            // The enum is written as one byte with no size check of its own; Convert.ToByte throws
            // if the value is outside 0 to 255.
            stream[offset++] = Convert.ToByte(ImgSavingMode);

            return true;
        }

        /// <summary>
        /// Obtiene los parámetros de la herramienta en un array de bytes. Para versiones superiores o igual a 30
        /// e inferiores a la 40. Además actualiza el contador para que en la siguiente iteración coja la posición correcta.
        /// </summary>
        /// <param name="stream">Array de bytes que contendrá los parámetros de la herramienta </param>
        /// <param name="offset">Contador que determina en que posición del array guardar los datos</param>
        /// <returns></returns>
        private bool GetParamsAsStream_30(ref byte[] stream, ref int offset)
        {
            //Comprobar la validez de los parametros
            if (stream == null || ((stream.Length) < (GetDim("3.0"))) || offset > (stream.Length - GetDim("3.0")))
            {
                throw new SVSToolException("Null stream or error in stream length", ToolType);
            }

            //Parámetros de la version 3.0
            if (!(ByteStreamUtilities.BSWrite(Img_Saving_Adjustable, ref stream, ref offset)))
            {
                throw new SVSToolException("Error writing Img_Saving_Adjustable", ToolType);
            }
            if (!(ByteStreamUtilities.BSWrite(Convert.ToByte(ImgSavingMode), ref stream, ref offset)))
            {
                throw new SVSToolException("Error writing ImgSavingMode", ToolType);
            }

            return true;
        }

        /// <summary>
        /// Obtiene los parámetros de la herramienta en un array de bytes. Para versiones superiores a la 4 más versiones
        /// futuras. Además actualiza el contador para que en la siguiente iteración coja la posición correcta.
        /// </summary>
        /// <param name="stream">Array de bytes que contendrá los parámetros de la herramienta</param>
        /// <param name="offset">Contador que determina en que posición del array guardar los datos</param>
        /// <returns></returns>
        private bool GetParamsAsStream_40(ref byte[] stream, ref int offset)
        {
            //Comprobar la validez de los parametros
            if (stream == null || ((stream.Length) < (GetDim("4.0"))) || offset > (stream.Length - GetDim("4.0")))
            {
                throw new SVSToolException("Null stream or error in stream length", ToolType);
            }

            //Parámetros de la version 3.0
            if (!(ByteStreamUtilities.BSWrite(Img_Saving_Adjustable, ref stream, ref offset)))
            {
                throw new SVSToolException("Error writing Img_Saving_Adjustable", ToolType);
            }
            if (!(ByteStreamUtilities.BSWrite(Convert.ToByte(ImgSavingMode), ref stream, ref offset)))
            {
                throw new SVSToolException("Error writing ImgSavingMode", ToolType);
            }

            //Para inspecciones relativas, la posición
            int positionTool = 0;

            // Only the last input found in allowedInputs counts; an input absent from that list is
            // skipped and leaves the index unchanged.
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    positionTool = allowedInputs.IndexOf(tool);
                }
            }

            // With no inputs linked yet, the position kept from the last load is written back, so
            // a load followed by a save keeps the same source index.
            if (inputs.Count == 0)
            {
                positionTool = positionInputTool;
            }

            // Convert.ToByte throws OverflowException for an index above 255 or below zero, so one
            // byte bounds the number of inputs this format can point to.
            if (!(ByteStreamUtilities.BSWrite(Convert.ToByte(positionTool), ref stream, ref offset)))
            {
                throw new SVSToolException("Error writing position", ToolType);
            }

            //Posicion X de la herramienta
            if (!(ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset)))
            {
                throw new SVSToolException("Error writing TopLeftX", ToolType);
            }

            //Posición Y de la herramienta
            if (!(ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset)))
            {
                throw new SVSToolException("Error writing TopLeftY", ToolType);
            }

            return true;
        }

        /// <summary>
        /// Obtiene los parámetros de la herramienta en un array de bytes. Además actualiza el contador para que
        /// en la siguiente iteración coja la posición correcta.
        /// </summary>
        /// <param name="stream">Array de bytes que contendrá los parámetros de la herramienta</param>
        /// <param name="offset">Contador que determina en que posición del array guardar los datos</param>
        /// <param name="version">Versión de software a la que filtrar</param>
        /// <returns></returns>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // Every dispatcher here uses the same three version bands. A version that falls in a
            // gap returns false, and nothing is written or read.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                return GetParamsAsStream_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
                return GetParamsAsStream_30(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
                return GetParamsAsStream_40(ref stream, ref offset);
            else
                return false;
        }

        /// <summary>
        /// Carga los parámetros de la herramienta desde un array de bytes para versiones de programa inferiores a la 21.
        /// </summary>
        /// <param name="stream">Array de bytes que contiene los parámetros de la herramienta</param>
        /// <param name="offset">Contador que determina en que posición del array coger datos</param>
        /// <returns></returns>
        private bool SetParamsFromStream_21(ref byte[] stream, ref int offset)
        {
            //Comprobar la validez de los parametros
            if (stream == null || ((stream.Length) < GetDim("2.1")) || offset > (stream.Length - GetDim("2.1")))
            {
                throw new SVSToolException("Null stream or error in stream length", ToolType);
            }

            // The byte is cast to the enum without a range check, so an unknown value is accepted
            // as it is.
            ImgSavingMode = (IMG_SAVING_MODES)(Convert.ToInt32(stream[offset++]));

            return true;
        }

        /// <summary>
        /// Carga los parámetros de la herramienta desde un array de bytes para versiones de programa superiores a la 30.
        /// </summary>
        /// <param name="stream">Array de bytes que contiene los parámetros de la herramienta</param>
        /// <param name="offset">Contador que determina en que posición del array coger datos</param>
        /// <returns></returns>
        private bool SetParamsFromStream_30(ref byte[] stream, ref int offset)
        {
            //Comprobar la validez de los parametros
            if (stream == null || ((stream.Length) < GetDim("3.0")) || offset > (stream.Length - GetDim("3.0")))
            {
                throw new SVSToolException("Null stream or error in stream length", ToolType);
            }

            if (!(ByteStreamUtilities.BSRead(out Img_Saving_Adjustable, ref stream, ref offset)))
            {
                throw new SVSToolException("Error reading Img_Saving_Adjustable", ToolType);
            }
            if (!(ByteStreamUtilities.BSRead(out byte img_saving_mode, ref stream, ref offset)))
            {
                throw new SVSToolException("Error reading ImgSavingMode", ToolType);
            }

            // As in 2.1, a byte outside the defined modes is kept without a check.
            ImgSavingMode = (IMG_SAVING_MODES)img_saving_mode;

            return true;
        }

        /// <summary>
        /// Carga los parámetros de la herramienta desde un array de bytes para versiones de programa superiores a la 40.
        /// </summary>
        /// <param name="stream">Array de bytes que contiene los parámetros de la herramienta</param>
        /// <param name="offset">Contador que determina en que posición del array coger datos</param>
        /// <returns></returns>
        private bool SetParamsFromStream_40(ref byte[] stream, ref int offset)
        {
            //Comprobar la validez de los parametros
            if (stream == null || ((stream.Length) < GetDim("4.0")) || offset > (stream.Length - GetDim("4.0")))
            {
                throw new SVSToolException("Null stream or error in stream length", ToolType);
            }

            if (!(ByteStreamUtilities.BSRead(out Img_Saving_Adjustable, ref stream, ref offset)))
            {
                throw new SVSToolException("Error reading Img_Saving_Adjustable", ToolType);
            }
            if (!(ByteStreamUtilities.BSRead(out byte img_saving_mode, ref stream, ref offset)))
            {
                throw new SVSToolException("Error reading ImgSavingMode", ToolType);
            }

            ImgSavingMode = (IMG_SAVING_MODES)img_saving_mode;

            //Para inspecciones relativas, posicion
            if (!(ByteStreamUtilities.BSRead(out byte pos, ref stream, ref offset)))
            {
                throw new SVSToolException("Error reading position", ToolType);
            }
            // The list is cleared before any position is added, so loading twice does not pile up
            // stale positions.
            inputsPositions.Clear();
            // The position byte is always consumed to keep the offset aligned, but it is stored
            // only for DISCARDED_IMAGES; in any other mode it is read and dropped.
            if (ImgSavingMode == IMG_SAVING_MODES.DISCARDED_IMAGES)
            {
                inputsPositions.Add(Convert.ToInt32(pos));
                positionInputTool = Convert.ToInt32(pos);
            }

            //Posicion X de la herramienta
            if (!(ByteStreamUtilities.BSRead(out int TopLeftX_, ref stream, ref offset)))
            {
                throw new SVSToolException("Error reading shapeX", ToolType);
            }

            // The int read is widened to the double property, so values that went through this
            // format are always whole numbers.
            TopLeftX = TopLeftX_;

            //Posición Y de la herramienta
            if (!(ByteStreamUtilities.BSRead(out int TopLeftY_, ref stream, ref offset)))
            {
                throw new SVSToolException("Error reading shapeY", ToolType);
            }

            TopLeftY = TopLeftY_;

            return true;
        }

        /// <summary>
        /// Carga los parámetros de la herramienta desde un array de bytes.
        /// </summary>
        /// <param name="stream">Array de bytes que contiene los parámetros de la herramienta</param>
        /// <param name="offset">Contador que determina en que posición del array coger datos</param>
        /// <param name="version">Versión de software a la que filtrar</param>
        /// <returns></returns>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                return SetParamsFromStream_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
                return SetParamsFromStream_30(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
                return SetParamsFromStream_40(ref stream, ref offset);
            else
                return false;
        }

        /// <summary>
        /// Obtiene los parámetros de la herramienta desde un fichero XML.Para versiones de programa hasta la 21.
        /// </summary>
        /// <param name="xmlDocument">Objeto XML con el fichero del programa de inspección</param>
        /// <param name="outputsNode">Nodo del XML que contiene los parámetros de la herramienta</param>
        /// <returns></returns>
        private bool GetParamsAsXmlNode_21(ref XmlDocument xmlDocument, ref XmlElement outputElement)
        {
            if (xmlDocument == null || outputElement == null)
            {
                throw new SVSToolException("Element null", ToolType);
            }

            XmlElement imgSavingModeElement = xmlDocument.CreateElement(ImageSavingModeNodeName);
            // The mode is written as its integer value, the form the 2.1 and 3.0 readers expect.
            imgSavingModeElement.InnerText = Convert.ToString(Convert.ToInt32(ImgSavingMode));
            outputElement.AppendChild(imgSavingModeElement);

            return true;
        }

        /// <summary>
        /// Obtiene los parámetros de la herramienta desde un fichero XML.Para versiones de programa hasta la 30.
        /// </summary>
        /// <param name="xmlDocument">Objeto XML con el fichero del programa de inspección</param>
        /// <param name="outputsNode">Nodo del XML que contiene los parámetros de la herramienta</param>
        /// <returns></returns>
        private bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement outputElement)
        {
            if (xmlDocument == null || outputElement == null)
            {
                throw new SVSToolException("Element null", ToolType);
            }

            XmlElement imgSavingModeElement = xmlDocument.CreateElement(ImageSavingModeNodeName);
            imgSavingModeElement.InnerText = Convert.ToString(Convert.ToInt32(ImgSavingMode));
            outputElement.AppendChild(imgSavingModeElement);

            XmlElement imgSavingModeAdjustableElement = xmlDocument.CreateElement(ImageSavingModeAdjustableNodeName);
            // bool.ToString writes "True" or "False", which Convert.ToBoolean in
            // SetParamsFromXmlNode_30 accepts.
            imgSavingModeAdjustableElement.InnerText = Img_Saving_Adjustable.ToString();
            outputElement.AppendChild(imgSavingModeAdjustableElement);

            return true;
        }

        /// <summary>
        /// Obtiene los parámetros de la herramienta desde un fichero XML.Para versiones de programa hasta la 40.
        /// </summary>
        /// <param name="xmlDocument">Objeto XML con el fichero del programa de inspección</param>
        /// <param name="outputsNode">Nodo del XML que contiene los parámetros de la herramienta</param>
        /// <returns></returns>
        private bool GetParamsAsXmlNode_40(ref XmlDocument xmlDocument, ref XmlElement outputElement)
        {
            if (xmlDocument == null || outputElement == null)
            {
                throw new SVSToolException("Element null", ToolType);
            }

            // From 4.0 on the mode goes under ModeNodeName as text, unlike the numeric
            // ImageSavingModeNodeName of the older formats.
            XmlElement imgSavingModeElement = xmlDocument.CreateElement(ModeNodeName);
            imgSavingModeElement.InnerText = ParamsTable.GetImgSavingModeAsString((byte)ImgSavingMode);
            outputElement.AppendChild(imgSavingModeElement);

            //Para inspecciones relativas
            int positionTool = 0;

            // This repeats the position lookup in GetParamsAsStream_40, so the XML and binary
            // outputs always agree on the index.
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    positionTool = allowedInputs.IndexOf(tool);
                }
            }

            if (inputs.Count == 0)
            {
                positionTool = positionInputTool;
            }

            // The position is written for every mode, but SetParamsFromXmlNode_40 reads it back
            // only for DISCARDED_IMAGES.
            XmlElement toolPositionElement = xmlDocument.CreateElement(ToolPositionNodeName);
            toolPositionElement.InnerText = Convert.ToString(positionTool);
            outputElement.AppendChild(toolPositionElement);

            //Posiciones X e Y
            XmlElement shapeXElement = xmlDocument.CreateElement(ShapeXNodeName);
            shapeXElement.InnerText = Convert.ToString(TopLeftX);
            outputElement.AppendChild(shapeXElement);

            XmlElement shapeYElement = xmlDocument.CreateElement(ShapeYNodeName);
            shapeYElement.InnerText = Convert.ToString(TopLeftY);
            outputElement.AppendChild(shapeYElement);

            //Ajustable
            XmlElement imgSavingModeAdjustableElement = xmlDocument.CreateElement(ImageSavingModeAdjustableNodeName);
            imgSavingModeAdjustableElement.InnerText = Img_Saving_Adjustable.ToString();
            outputElement.AppendChild(imgSavingModeAdjustableElement);

            return true;
        }

        /// <summary>
        /// Obtiene los parámetros de la herramienta desde un fichero XML.Para versiones de programa superiores a la 40.
        /// </summary>
        /// <param name="xmlDocument">Objeto XML con el fichero del programa de inspección</param>
        /// <param name="outputsNode">Nodo del XML que contiene los parámetros de la herramienta</param>
        /// <param name="version">Nombre de versión</param>
        /// <returns></returns>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement outputsElement, string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                return GetParamsAsXmlNode_21(ref xmlDocument, ref outputsElement);
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref outputsElement);
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
                return GetParamsAsXmlNode_40(ref xmlDocument, ref outputsElement);
            else
                return false;
        }

        /// <summary>
        /// Carga los parámetros de la herramienta desde un fichero XML para versiones de programa inferiores a la 21.
        /// </summary>
        /// <param name="xmlDocument">Objeto XML con el fichero del programa de inspección</param>
        /// <returns></returns>
        private bool SetParamsFromXmlNode_21(ref XmlDocument xmlDocument)
        {
            //Comprobar la validez de los parametros
            if (xmlDocument == null)
            {
                throw new SVSToolException("Element null", ToolType);
            }

            // GetElementsByTagName searches the whole document, so the first matching element
            // anywhere is taken, even one that belongs to another tool. Indexing an empty list
            // returns null, so a missing tag reaches the else branch.
            XmlElement image_saving_mode_element = (XmlElement)xmlDocument.GetElementsByTagName(ImageSavingModeNodeName)[0];
            if (image_saving_mode_element != null)
            {
                // The stored number goes to text and back through ParamsTable rather than being
                // cast straight, so the value that results is whatever the table's mapping gives.
                // Convert.ToByte throws FormatException or OverflowException on text that is not a
                // number from 0 to 255.
                string strMode = ParamsTable.GetImgSavingModeAsString(Convert.ToByte(image_saving_mode_element.InnerText));
                ImgSavingMode = ParamsTable.GetImgSavingModeFromString(strMode);
            }
            else
            {
                // The message reports ModeNodeName although the tag looked for is
                // ImageSavingModeNodeName.
                LogUtilities.NodeNotFoundMessage("ImgSavingParams", ModeNodeName);
            }
            return true;
        }

        /// <summary>
        /// Carga los parámetros de la herramienta desde un fichero XML para versiones de programa superiores a la 30.
        /// </summary>
        /// <param name="xmlDocument">Objeto XML con el fichero del programa de inspección</param>
        /// <returns></returns>
        private bool SetParamsFromXmlNode_30(ref XmlDocument xmlDocument)
        {
            //Comprobar la validez del documento XML
            if (xmlDocument == null)
            {
                throw new SVSToolException("xmlDocument null", ToolType);
            }

            XmlElement image_saving_mode_element = (XmlElement)xmlDocument.GetElementsByTagName(ImageSavingModeNodeName)[0];
            if (image_saving_mode_element != null)
            {
                string strMode = ParamsTable.GetImgSavingModeAsString(Convert.ToByte(image_saving_mode_element.InnerText));
                ImgSavingMode = ParamsTable.GetImgSavingModeFromString(strMode);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("ImgSavingParams", ModeNodeName);
            }

            XmlElement img_saving_mode_adjustable = (XmlElement)xmlDocument.GetElementsByTagName(ImageSavingModeAdjustableNodeName)[0];
            if (img_saving_mode_adjustable != null)
            {
                // Convert.ToBoolean accepts only "True" or "False", ignoring case and surrounding
                // spaces, and throws FormatException on anything else.
                Img_Saving_Adjustable = Convert.ToBoolean(img_saving_mode_adjustable.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("ImgSavingParams", ImageSavingModeAdjustableNodeName);
            }

            return true;
        }

        /// <summary>
        /// Carga los parámetros de la herramienta desde un fichero XML para versiones de programa superiores a la 40.
        /// </summary>
        /// <param name="xmlDocument">Objeto XML con el fichero del programa de inspección</param>
        /// <returns></returns>
        private bool SetParamsFromXmlNode_40(ref XmlElement outputsNode)
        {
            //Comprobar la validez del nodo XML
            if (outputsNode == null)
            {
                throw new SVSToolException("Element null", ToolType);
            }

            //Nombre de la herramienta
            XmlElement image_saving_element = (XmlElement)outputsNode.GetElementsByTagName(ImageSavingModeNodeName)[0];
            if (image_saving_element != null)
            {
                // The container's InnerText is taken as the tool name. This text joins the text of
                // all its child elements, not only a name.
                _toolName = image_saving_element.InnerText;
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("ImgSavingParams", ImageSavingModeNodeName);
            }

            //Modo de guardado de imágenes
            XmlElement image_saving_mode_element = (XmlElement)outputsNode.GetElementsByTagName(ModeNodeName)[0];
            if (image_saving_mode_element != null)
            {
                // From 4.0 on the mode is stored as text, which ParamsTable maps back to the enum.
                // The older formats store the enum's integer value.
                ImgSavingMode = ParamsTable.GetImgSavingModeFromString(image_saving_mode_element.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("ImgSavingParams", ModeNodeName);
            }

            //Posición de la inspección origen de las images adquiridas
            XmlElement tool_position_element = (XmlElement)outputsNode.GetElementsByTagName(ToolPositionNodeName)[0];

            if (ImgSavingMode == IMG_SAVING_MODES.DISCARDED_IMAGES)
            {
                if (tool_position_element != null)
                {
                    // Unlike the binary load, this path never clears inputsPositions first, so
                    // loading XML twice adds the position twice.
                    inputsPositions.Add(int.Parse(tool_position_element.InnerText));
                    positionInputTool = int.Parse(tool_position_element.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("ImgSavingParams", ToolPositionNodeName);
                }
            }

            //Posición X de la herramienta
            XmlElement shape_x_element = (XmlElement)outputsNode.GetElementsByTagName(ShapeXNodeName)[0];
            if (shape_x_element != null)
            {
                TopLeftX = Convert.ToDouble(shape_x_element.InnerText);
            }
            else
            {
                // A missing coordinate sets -1 rather than keeping the old value, so the result
                // does not depend on what was loaded before.
                TopLeftX = -1;
                LogUtilities.NodeNotFoundMessage("ImgSavingParams", ShapeXNodeName);
            }

            //Posición Y de la herramienta
            XmlElement shape_y_element = (XmlElement)outputsNode.GetElementsByTagName(ShapeYNodeName)[0];
            if (shape_y_element != null)
            {
                TopLeftY = Convert.ToDouble(shape_y_element.InnerText);
            }
            else
            {
                TopLeftY = -1;
                LogUtilities.NodeNotFoundMessage("ImgSavingParams", ShapeYNodeName);
            }

            XmlElement img_saving_mode_adjustable = (XmlElement)outputsNode.GetElementsByTagName(ImageSavingModeAdjustableNodeName)[0];
            if (img_saving_mode_adjustable != null)
            {
                // bool.Parse accepts only "True" or "False", in any case and with surrounding
                // spaces. It matches the text bool.ToString writes in GetParamsAsXmlNode_40.
                Img_Saving_Adjustable = bool.Parse(img_saving_mode_adjustable.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("ImgSavingParams", ImageSavingModeAdjustableNodeName);
            }

            return true;
        }

        /// <summary>
        /// Carga los parámetros de la herramienta desde un fichero XML.
        /// </summary>
        /// <param name="xmlDocument">Objeto XML con el fichero del programa de inspección</param>
        /// <param name="version">Nombre de versión</param>
        /// <returns></returns>
        public bool SetParamsFromXmlNode(ref XmlDocument xmlDocument, string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                return SetParamsFromXmlNode_21(ref xmlDocument);
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
                return SetParamsFromXmlNode_30(ref xmlDocument);
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
            {
                // The element named ImageSavingModeNodeName is the container of the 4.0 layout.
                // Under 2.1 and 3.0 the same tag holds the mode number itself.
                XmlElement outputsNode = (XmlElement)xmlDocument.GetElementsByTagName(ImageSavingModeNodeName)[0];
                if (outputsNode == null)
                {
                    // A missing container returns false before anything is changed, where the
                    // older formats log the absence and still return true.
                    return false;
                }
                return SetParamsFromXmlNode_40(ref outputsNode);
            }
            else
                return false;
        }
        /// <summary>
        /// Obtiene la posición de la herramienta de inspección origen de las imágenes.
        /// </summary>
        public int InputPosition
        {
            get
            {
                // With no input found in allowedInputs this gives 0. Unlike the serializers, it
                // does not fall back to positionInputTool.
                int id = 0;

                foreach (LogicalTool tool in inputs)
                {
                    if (allowedInputs.Contains(tool))
                    {
                        id = allowedInputs.IndexOf(tool);
                    }
                }

                return id;
            }
        }

        /// <summary>
        /// Deuelve todos los parámetros de la herramienta en un array de strings.
        /// </summary>
        /// <param name="culture">Código del lenguaje a extraer del fichero de lenguajes</param>
        /// <returns>Vector de strings que contiene los parámetros de la herramienta</returns>
        public string[] ToStringArray(CultureInfo culture)
        {
            // A new ResourceManager is built on every call. A missing key gives null, which the
            // concatenation turns into empty text.
            System.Resources.ResourceManager resources = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);
            // Only param[0] is filled; the other three entries stay null, so callers must handle
            // nulls.
            string[] param = new string[4];

            //Modo de salva imagenes
            if (ImgSavingMode == IMG_SAVING_MODES.DISCARDED_IMAGES)
            {
                param[0] = resources.GetString("inspParams_outMode", culture) + " ";

                //Si tiene entradas, añadir el nombre de la herramienta
                if (inputs.Count > 0)
                {
                    // Only the first input is named, even when there are several.
                    param[0] += ((LogicalTool)inputs[0]).ToolName;
                }
            }
            else
            {
                param[0] = resources.GetString("inspParams_outMode", culture) + " " + resources.GetString(ParamsTable.GetImgSavingModeAsString((byte)ImgSavingMode), culture);
            }

            return param;
        }

        /// <summary>
        /// Values 0 and 1 are kept and anything from 2 up goes down by one: 3 gives 2, and 2 and 1
        /// both give 1.
        /// </summary>
        private int ConvertOutputMode(int currentMode)
        {
            if (currentMode < 2)
                return currentMode;
            else
                return currentMode - 1;
        }
    }
}
