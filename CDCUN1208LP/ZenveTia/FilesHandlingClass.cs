/*
 * Loads and saves one device's register values and bit names as plain text files. Register files
 * hold one "n: HEX" line per register. Saving reads the shadow registers, while loading writes
 * each value straight to the device. Bit-name files hold one name per line, sixteen lines per
 * register, read into and written from MemoryComunicationClass.bitNames.
 */
namespace ZenveTia 
{
    using System;
    using System.IO;
    using System.Text;
    using System.Windows;

    internal class  FilesHandlingClass {
        public static void OpenFile(string fileName, int device)
        {
	        FileStream afileStream;
	        StreamReader astreamReader = null;

            try
            {
                afileStream = File.Open(fileName, FileMode.Open, FileAccess.Read);
                // The true argument lets the reader detect the encoding from a byte order mark.
                astreamReader = new StreamReader(afileStream, true);

                string[] splittedStr = null;
                string readStr = null;

                // Read the contents of the file into the registers.
                int i = 0;
                while ((readStr = astreamReader.ReadLine()) != null)
                {
                    splittedStr = readStr.Split(new char[] { ' ' });
                    // The register number is the line position, not the label before the colon:
                    // "5: 1A" splits into "5:" and "1A", and 26 goes to register i. A line with no
                    // space throws IndexOutOfRangeException, which is not caught here, though
                    // finally still closes the reader.
                    MemoryComunicationClass.WriteRegisterDWord(i, device, System.Convert.ToInt32(splittedStr[1],16));
                    i++;
                }
                astreamReader.Close();
            }
            catch (IOException excp)
            {
                throw excp;
            }
            finally
            {
                if (astreamReader != null)
                    astreamReader.Close();
            }
            astreamReader = null;
        }

        public static void SaveFile(string fileName, int device)
        {
            StreamWriter astreamWriter = null;
        
            try
            {
                FileStream afileStream = File.Open(fileName, FileMode.Create, FileAccess.Write);
                astreamWriter = new StreamWriter(afileStream, Encoding.UTF8);

                for (int i = 0; i < MemoryComunicationClass.numberOfRegisters; i++)
                {
                    // Only registers below 16 are saved, each as unpadded hex in the format
                    // OpenFile reads.
                    if (i < 16)
                        astreamWriter.WriteLine(i + ": " + MemoryComunicationClass.ReadShadowRegister(i,device).ToString("X"));
                }

                astreamWriter.Close();
                astreamWriter=null;
            }
            catch (IOException excp)
            {
               throw excp;
            }
        }


        public static void OpenBitsFile(string fileName, int device)
        {
	        FileStream afileStream;
	        StreamReader astreamReader = null;

            try
            {
        		
                afileStream = File.Open(fileName, FileMode.Open, FileAccess.Read);
                astreamReader = new StreamReader(afileStream, true);

		        int readnumber = 0;
                string readStr = null;
                // Read the bit names from the file, one per line.
                while ((readStr = astreamReader.ReadLine()) != null)
                {
			        MemoryComunicationClass.bitNames[device, readnumber/16, readnumber%16] = readStr;
                    readnumber++;
                }
                astreamReader.Close();
            }
            catch (IOException excp)
            {
                throw excp;
            }
            finally
            {
                if (astreamReader != null)
                    astreamReader.Close();
            }
            astreamReader = null;
        }

		public static void SaveBitsFile(string fileName, int device)
		{
			StreamWriter astreamWriter=null;
		
			try
			{
				FileStream afileStream = File.Open(fileName, FileMode.Create, FileAccess.Write);
				astreamWriter = new StreamWriter(afileStream,Encoding.UTF8);

				// Writes numberOfRegisters*16 lines in the same order OpenBitsFile reads them
				// back.
				for (int i = 0; i < MemoryComunicationClass.numberOfRegisters*16; i++)
			    		astreamWriter.WriteLine(MemoryComunicationClass.bitNames[device,i/16,i%16]);

				astreamWriter.Close();
				astreamWriter=null;
			}
			catch (IOException excp)
			{
				throw excp;
			}
		}
	}
}
