/*
 * Merges a second IGES file into a first one that is held as a list of fixed 80-column lines. The
 * result keeps the first file's start and global sections. The constructor splits the first file
 * into sections using the counts in its terminate line. Merge reads the second file and appends
 * each entity's two directory lines and its parameter data after the first file's, shifting the
 * directory pointers it knows for each entity type and renumbering sequence and back-pointer
 * columns. The level and colour of appended entities are replaced by values given to Merge, and
 * the combined lines replace the first file's list, so Merge can be called again and WriteFile
 * saves the result. The helpers share directory1Count and parameter1Count, which hold the next
 * sequence number to assign, so they must run in the order Merge and addAll call them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace PelroVan.Addin.swPwrPak.netIgs
{
    /// <summary>
    /// Instances keep all working state in fields rather than locals, so each Merge call overwrites
    /// what the previous call left, apart from the merged lines kept in file1Lines.
    /// </summary>
    public class igesMerge
    {
        /// <summary>
        /// Thrown by addOffsetToPEData for entity types or forms whose pointers are not handled;
        /// Merge catches it and reports only its message in Status.
        /// </summary>
        public class UnsupportedEntity : Exception
        {
            public UnsupportedEntity() : base() { }
            public UnsupportedEntity(string message) : base(message) { }
            public UnsupportedEntity(string message, Exception inner) : base(message, inner) { }
        }



        //Globals
        public string Status;
        /// <summary>
        /// Line counts of the global, directory and parameter sections, read from the terminate
        /// lines. After parsing, directory1Count and parameter1Count are reused as the next
        /// sequence number to assign in the merged output.
        /// </summary>
        int global1Count = 0, directory1Count = 0, parameter1Count = 0;
        int global2Count = 0, directory2Count = 0, parameter2Count = 0;
        List<string> file1Lines = new List<string>();
        List<string> file2Lines = new List<string>();
        /// <summary>
        /// Section lines as split from each file. The first file's directory and parameter lists
        /// grow as second-file entities are appended, while the second file's lists are only read.
        /// </summary>
        List<string> global1Data = new List<string>();
        List<string> directory1Data = new List<string>();
        List<string> parameter1Data = new List<string>();
        List<string> directory2Data = new List<string>();
        List<string> parameter2Data = new List<string>();
        string start1Data;  //store start section from first file as this will be the start for the merged file
        string terminate1Data, terminate2Data, newterminate1Data;  //terminate sections of both files and the rebuilt terminate line for the merged file
        /// <summary>
        /// The two directory lines of the second-file entity being copied, set by addAll and read
        /// by addDELine1 and addDELine2.
        /// </summary>
        string oldDEline1, oldDEline2;
        /// <summary>
        /// Values of the current entity parsed from its directory lines and shared with the helpers
        /// that rebuild it.
        /// </summary>
        int entityType;
        /// <summary>
        /// Zero-based index into parameter2Data of the entity's first parameter line, taken from
        /// the one-based pointer in columns 9 to 16.
        /// </summary>
        int pDataPtr;
        /// <summary>
        /// Starts as the entity's parameter line count in the second file. formatPEline replaces it
        /// with the number of lines actually written, and addDELine2 then stores that number.
        /// </summary>
        int plineCount;
        int entityColor;
        int formNumber;
        bool fileTypeSolid;
        /// <summary>
        /// Rebuilt directory lines carrying the new parameter pointer, level, colour and sequence
        /// numbers.
        /// </summary>
        string newDEline1, newDEline2;
        /// <summary>
        /// Parameter lines of the current entity, kept so the default case can copy them unchanged.
        /// </summary>
        List<string> oldPEdata = new List<string>();
        /// <summary>
        /// Set together with the Status message by any failure caught in the constructor or in
        /// Merge.
        /// </summary>
        internal bool errorFlag = false;

        /// <summary>
        /// Number of directory lines already in the first file. Adding it to a second-file pointer
        /// gives the merged sequence number, because the second file's lines are appended in their
        /// original order: with 10 first-file lines, second-file entry 3 becomes 13.
        /// </summary>
        int directoryOffset = 0;
        int parameterOffset = 0;
        /// <summary>
        /// Level and colour values passed to Merge and written into every appended entity.
        /// </summary>
        int newSolidLevel, newWireframeLevel, newColor;

        internal enum IgsS { L0=0,L1=8,L2=16,L3=24,L4=32,L5=40, L6=48, L7=56, L8=64, L9=72,L10=80 }
        internal enum IgsF { F0 = 0, F1 = 0, F2 = 8, F3 = 16, F4 = 24, F5 = 32, F6 = 40, F7 = 48, F8 = 56, F9 = 64,F10=72 }

        /// <summary>
        /// Splits the given first-file lines into sections without merging anything. The list is
        /// kept by reference, so a later Merge refills the caller's own list with the merged lines.
        /// </summary>
        public igesMerge(List<string> file1)
        {
            CultureInfo cul = CultureInfo.CurrentCulture;
            try
            {
                  // Sets the calling thread's culture to invariant so the int parsing and "D"
                  // formatting of the fixed columns do not depend on the user's locale. Merge does
                  // the same, and both restore the caller's culture when they end.
                  Thread.CurrentThread.CurrentCulture =  CultureInfo.InvariantCulture ;

                file1Lines = file1;

                // The start section is taken as a single line, because the global section is read
                // from index 1.
                start1Data = file1Lines[0];
                terminate1Data = file1Lines.Last();

                // The terminate line has a letter followed by seven digits for each section, in
                // the order S, G, D, P. Indexes 9, 17 and 25 therefore skip the letters and read
                // the global, directory and parameter counts.
                global1Count = int.Parse(terminate1Data.Substring(9, 7));
                directory1Count = int.Parse(terminate1Data.Substring(17, 7));
                parameter1Count = int.Parse(terminate1Data.Substring(25, 7));


                global1Data = file1Lines.GetRange(1, global1Count);
                directory1Data = file1Lines.GetRange(1 + global1Count, directory1Count);
                parameter1Data = file1Lines.GetRange(1 + global1Count + directory1Count, parameter1Count);
                // Post-increment: directoryOffset gets the old count and directory1Count becomes
                // the sequence number of the next line to append. With 10 lines the offset is 10
                // and the next line is 11.
                directoryOffset = directory1Count++;
                parameterOffset = parameter1Count++;
            }
            catch (UnsupportedEntity e)
            {
                errorFlag = true;
                Status =  (e.Message);
                // Each handler records the message and throws a plain Exception with that text,
                // without the original as inner exception, so callers see only what is in Status.
                throw new Exception(Status);
            }
            catch (ArgumentNullException e)
            {
                errorFlag = true;
                Status = string.Format("Iges File Contains Improperly Formatted or Unsupported Data - Merge Aborted , {0}", e.Message);
                throw new Exception(Status);
            }
            catch (FormatException e)
            {
                errorFlag = true;
                Status = string.Format("Iges File Contains Improperly Formatted or Unsupported Data - Merge Aborted , {0}", e.Message);
                throw new Exception(Status);
            }
            catch (OverflowException e)
            {
                errorFlag = true;
                Status = string.Format("Iges File Contains Improperly Formatted or Unsupported Data - Merge Aborted , {0}", e.Message);
                throw new Exception(Status);
            }
            catch (Exception e)
            {
                errorFlag = true;
                Status = e.Message;
                throw new Exception(Status);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cul;
            }
        }

        /// <summary>
        /// Appends the entities of file2Name to the current first-file lines. When fileType is
        /// true, the listed curve and surface types get solidLevel and all other types get
        /// wireframeLevel; when it is false, all types get solidLevel. Color goes into the colour
        /// field of the appended entities.
        /// </summary>
        public void Merge(string file2Name, bool fileType, int solidLevel, int wireframeLevel, int Color  )
        {
            fileTypeSolid = fileType;

            newSolidLevel = solidLevel;
            newWireframeLevel = wireframeLevel;
            newColor = Color;
            // readFile runs outside the try, so a read failure reaches the caller with its own
            // exception type and leaves Status and errorFlag unchanged.
            readFile(file2Name);
            CultureInfo cul = CultureInfo.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                // The first file is re-split from file1Lines on every call. After an earlier merge
                // those lines are the merged result, so the counts come from the terminate line
                // built then.
                start1Data = file1Lines[0];
                terminate1Data = file1Lines.Last();
                terminate2Data = file2Lines.Last();

                global1Count = int.Parse(terminate1Data.Substring(9, 7));
                global2Count = int.Parse(terminate2Data.Substring(9, 7));

                directory1Count = int.Parse(terminate1Data.Substring(17, 7));
                parameter1Count = int.Parse(terminate1Data.Substring(25, 7));
                directory2Count = int.Parse(terminate2Data.Substring(17, 7));
                parameter2Count = int.Parse(terminate2Data.Substring(25, 7));


                global1Data = file1Lines.GetRange(1, global1Count);
                directory1Data = file1Lines.GetRange(1 + global1Count, directory1Count);
                parameter1Data = file1Lines.GetRange(1 + global1Count + directory1Count, parameter1Count);

                // Only the second file's directory and parameter sections are taken; its start and
                // global sections are dropped.
                directory2Data = file2Lines.GetRange(1 + global2Count, directory2Count);
                parameter2Data = file2Lines.GetRange(1 + global2Count + directory2Count, parameter2Count);
                directoryOffset = directory1Count++;
                parameterOffset = parameter1Count++;

                // addAll advances the two counters, addTLine reads them to write the new counts,
                // and updateFile needs the new terminate line, so this order is required.
                addAll();
                addTLine();
                updateFile();
                // The reported text ends with the new terminate line, so the caller can see the
                // merged section counts.
                Status = "Files Merged Sucessfully with no errors\n" + newterminate1Data;
            }
            catch (UnsupportedEntity e)
            {
                errorFlag = true;
                Status = (e.Message);
                throw new Exception(Status);
            }
            catch (ArgumentNullException e)
            {
                errorFlag = true;
                Status = string.Format("Iges File Contains Improperly Formatted or Unsupported Data - Merge Aborted , {0}", e.Message);
                throw new Exception(Status);
            }
            catch (FormatException e)
            {
                errorFlag = true;
                Status = string.Format("Iges File Contains Improperly Formatted or Unsupported Data - Merge Aborted , {0}", e.Message);
                throw new Exception(Status);
            }
            catch (OverflowException e)
            {
                errorFlag = true;
                Status = string.Format("Iges File Contains Improperly Formatted or Unsupported Data - Merge Aborted , {0}", e.Message);
                throw new Exception(Status);
            }
            catch (Exception e)
            {
                errorFlag = true;
                Status = e.Message;
                throw new Exception(Status);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cul;
            }
        }

        /// <summary>
        /// Walks the second file's directory section two lines per entity and copies each entity in
        /// turn. It assumes an even number of directory lines.
        /// </summary>
        private void addAll()
        {
            for (int i = 0; i < directory2Data.Count; i += 2)
            {
                oldDEline1 = directory2Data[i];
                oldDEline2 = directory2Data[i+1];
                // From the first line it reads the entity type in columns 1 to 8 and the one-based
                // parameter pointer in columns 9 to 16, hence the minus one. From the second line
                // it reads the colour in columns 17 to 24, the parameter line count in 25 to 32
                // and the form number in 33 to 40.
                entityType = int.Parse(oldDEline1.Substring(0, 8));
                pDataPtr = int.Parse(oldDEline1.Substring(8, 8)) - 1;
                plineCount = int.Parse(oldDEline2.Substring(24, 8));
                entityColor = int.Parse(oldDEline2.Substring(16, 8));
                formNumber = int.Parse(oldDEline2.Substring(32, 8));



                // addDELine1 must run before the parameter lines are written, because it stores
                // parameter1Count as the entity's new parameter pointer. addDELine2 must run
                // after, because it stores the line count that formatPEline sets.
                addDELine1();
                addAllPELinesforDE();
                addDELine2();
            }
        }
        /// <summary>
        /// Builds the first directory line: the entity type is kept, the parameter pointer is
        /// replaced, columns 17 to 32 are copied, the level is replaced, the view is copied, the
        /// transformation pointer is shifted, columns 57 to 72 are copied, and D plus
        /// directory1Count forms the sequence.
        /// </summary>
        private void addDELine1()
        {
            // parameter1Count is read before any of this entity's parameter lines exist, so it is
            // the sequence number of the first of them. With 40 first-file parameter lines the
            // counter is 41, so the entity's data will start at P 41.
            newDEline1 = oldDEline1.Substring(0, 8) + string.Format("{0,8:D}", parameter1Count) + oldDEline1.Substring(16, 16);
            // In solid mode the listed curve and surface types go on the solid level and every
            // other type goes on the wireframe level; otherwise all entities go on the solid
            // level.
            if (fileTypeSolid)
            {
                if (entityType == 102 || entityType == 114 || entityType == 120 || entityType == 128 ||
                    entityType == 140 || entityType == 128 || entityType == 142 || entityType == 144 ||
                    entityType == 190 || entityType == 192 || entityType == 194 || entityType == 196 ||
                    entityType == 198 )
                {
                    newDEline1 += string.Format("{0,8:D}", newSolidLevel) + oldDEline1.Substring(40, 8);
                }
                else
                {
                    newDEline1 += string.Format("{0,8:D}", newWireframeLevel) + oldDEline1.Substring(40, 8);
                }
            }
            else
            {
                newDEline1 += string.Format("{0,8:D}", newSolidLevel) + oldDEline1.Substring(40, 8);
            }
            int ptr;
            // Columns 48 to 55 are shifted by directoryOffset only when they parse as an integer.
            // A blank field fails TryParse and is copied unchanged along with the next 16 columns;
            // a zero pointer means no transformation and stays zero.
            if (int.TryParse(oldDEline1.Substring(48, 8), out ptr))
            {
                if (ptr > 0) { ptr += directoryOffset; }
                newDEline1 += string.Format("{0,8:D}", ptr) + oldDEline1.Substring(56, 16) + string.Format("D{0,7:D}", directory1Count);
            }
            else
            {
                newDEline1 += oldDEline1.Substring(48, 24) + string.Format("D{0,7:D}", directory1Count);
            }

            directory1Data.Add(newDEline1);
        }
        /// <summary>
        /// Builds the second directory line: the type and line weight are kept, the colour is
        /// replaced, the parameter line count comes from the rewritten data, columns 33 to 72 are
        /// copied, and the sequence number is one after the first line.
        /// </summary>
        private void addDELine2()
        {
            // Colour uses the same type test as the level. In solid mode the listed types take the
            // colour passed to Merge and all other types take PwrPk.MC_Solid_WireFrame_Color.
            if (fileTypeSolid)
            {
                if (entityType == 102 || entityType == 114 || entityType == 120 || entityType == 128 ||
                    entityType == 140 || entityType == 128 || entityType == 142 || entityType == 144 ||
                    entityType == 190 || entityType == 192 || entityType == 194 || entityType == 196 ||
                    entityType == 198)
                {
                    newDEline2 = oldDEline2.Substring(0, 16) + string.Format("{0,8:D}", newColor);
                }
                else
                {
                    newDEline2 = oldDEline2.Substring(0, 16) + string.Format("{0,8:D}", PwrPk.MC_Solid_WireFrame_Color);
                }

            }
            else
            {
                newDEline2 = oldDEline2.Substring(0, 16) + string.Format("{0,8:D}", newColor);
            }
            // plineCount here is the count set by formatPEline, or the original count for types
            // copied unchanged.
            newDEline2 = newDEline2 + string.Format("{0,8:D}", plineCount) + oldDEline2.Substring(32, 40) +string.Format("D{0,7:D}", directory1Count+1);
            directory1Data.Add(newDEline2);
            // Advances past both lines, so the next entity's directory lines and its parameter
            // back pointers use the new value.
            directory1Count += 2;
        }
        /// <summary>
        /// Joins columns 1 to 64 of each of the entity's parameter lines into one string, dropping
        /// back pointers and sequence numbers. Fields that wrap across lines can then be split on
        /// commas as one record.
        /// </summary>
        private void addAllPELinesforDE()
        {
            StringBuilder old = new StringBuilder();
            oldPEdata.Clear();
            // GetRange throws if the pointer and count run past the end of the parameter section,
            // and that exception reaches Merge's general handler.
            oldPEdata = parameter2Data.GetRange(pDataPtr, plineCount);
            foreach (var item in oldPEdata)
            {
                old.Append(item.Substring(0, 64));
            }
            addOffsetToPEData(old.ToString());
        }

        private void addGLines()
        {
            string[] newItems = new string[global1Count];
            file1Lines.CopyTo(1, newItems, 0, global1Count);
        }
        /// <summary>
        /// Writes the merged terminate line. The counters hold the next sequence number, so one is
        /// subtracted to get the last used; the start count is fixed at 1. Four eight-column
        /// fields, 40 blanks and the T field fill exactly 80 columns.
        /// </summary>
        private void addTLine()
        {
            newterminate1Data = string.Format("S{0,7:D}G{1,7:D}D{2,7:D}P{3,7:D}" + 
                                              "                                        " + 
                                              "T{4,7:D}", 1, global1Count, directory1Count-1, parameter1Count-1, 1);
 

        }



        /// <summary>
        /// Parses the joined parameter record of the current entity, adds directoryOffset to the
        /// fields that hold directory pointers for its type, and writes the record back through
        /// formatPEline. The trailing semicolon is removed and the record is split on commas. Index
        /// 0 is the entity type, so the first parameter is index 1.
        /// </summary>
        private void addOffsetToPEData(string list)
        {
            List<int> newItems = new List<int>();
            List<string> newStrings = new List<string>();
            switch (entityType)
            {
                case 102: 
                          // Parsing every field as int means a record with any non-integer field
                          // throws FormatException, which Merge reports as improperly formatted
                          // data. int.Parse accepts the blanks left around fields by the joined
                          // 64-column slices. Here every field from index 2 onward is shifted.
                          newItems =  list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                          for (int i = 2; i < newItems.Count; i++)
                          {
                              newItems[i] += directoryOffset; 
                          }
                          formatPEline(newItems);
                    break;
                case 108:
                    // Index 5 is shifted only when it is positive; zero and negative values are
                    // written back as they are.
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    int ptr = int.Parse(newStrings[5]);
                    if (ptr > 0){ptr += directoryOffset;}
                    newStrings[5] = ptr.ToString();

                    formatPEline(newStrings);
                    break;
                case 116:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    // An empty field 4 is written as 0 instead of being parsed.
                    if (newStrings[4] != "")
                    {
                        ptr = int.Parse(newStrings[4]);
                        if (ptr > 0) { ptr += directoryOffset; }
                        newStrings[4] = ptr.ToString();
                    }
                    else
                    {
                        newStrings[4] = "0";
                    }
                    formatPEline(newStrings);

                    break;
                case 118:
                    // Indices 1 and 2 are shifted; later fields are re-emitted as plain integers.
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[1] += directoryOffset;
                    newItems[2] += directoryOffset;

                    formatPEline(newItems);
                    break;
                case 120:
                    // Indices 1 and 2 are shifted unconditionally. The remaining fields keep their
                    // original text, spacing included, because this path works on strings.
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    newStrings[2] = (int.Parse(newStrings[2]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;
                case 122:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;

                case 125:
                    // Only index 6 is shifted.
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[6] = (int.Parse(newStrings[6]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;
                case 130:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    // Index 1 is always shifted, and index 3 only when it is positive.
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();

                    ptr = int.Parse(newStrings[3]);
                    if (ptr > 0) { ptr += directoryOffset; }
                    newStrings[3] = ptr.ToString();

                    formatPEline(newStrings);
                    break;
                case 134:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[4] = (int.Parse(newStrings[4]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;
                // These types abort the merge. By then addDELine1 has already added this entity's
                // first directory line to directory1Data, but updateFile does not run, so
                // file1Lines is unchanged and the next Merge re-splits from it.
                case 132: case 136: case 138:
                case 146: case 148:
                case 180: case 182: case 184: case 186:
                case 212: case 213:
                case 308: case 312: case 320:
                case 404: case 508: case 510: case 514:
                    throw new UnsupportedEntity(string.Format("Entity Not Supported ---{0}--- Merge Aborted", entityType));
                case 140:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[5] = (int.Parse(newStrings[5]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;
                case 141:
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[3] += directoryOffset;
                    // Index 3 points to the surface and index 4 counts the curves. Each curve from
                    // index 5 holds a model space curve pointer, a sense flag, a count k and k
                    // parameter space curve pointers, so with k = 2 the next curve starts 5 later.
                    for (int c = 0, j = 5; c < newItems[4]; c++, j += 3 + newItems[j + 2])
                    {
                        newItems[j] += directoryOffset;
                        for (int i = 0; i < newItems[j + 2]; i++)
                        {
                            newItems[j + 3 + i] += directoryOffset;
                        }
                    }
                    formatPEline(newItems);
                    break;
                case 142:
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[2] += directoryOffset;
                    newItems[3] += directoryOffset;
                    newItems[4] += directoryOffset;
                    formatPEline(newItems);
                    break;
                case 143:
                    // Index 2 and every field from index 4 are shifted; index 3, the count, is
                    // kept.
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[2] += directoryOffset;
                    for (int i = 4; i < newItems.Count; i++)
                    {
                        newItems[i] += directoryOffset;
                    }
                    formatPEline(newItems);
                    break;
                case 144:
                    // Index 1 is always shifted, index 4 only when positive, and every field from
                    // index 5 onward always.
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[1] += directoryOffset;
                    if (newItems[4] > 0) { newItems[4] += directoryOffset; }
                    for (int i = 5; i < newItems.Count; i++)
                    {
                        newItems[i] += directoryOffset;
                    }
                    formatPEline(newItems);
                    break;
                case 162:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;
                case 164:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;
                case 190:
                    // Every field after the type is shifted, however many there are.
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    for (int i = 1; i < newStrings.Count; i++)
                    {
                        newStrings[i] = (int.Parse(newStrings[i]) + directoryOffset).ToString();
                    }
                    formatPEline(newStrings);
                    break;

                case 192:
                    // Optional trailing pointers are shifted only when the record is long enough
                    // to hold them: index 4 here, index 5 for 194 and 198, and indices 3 and 4 for
                    // 196.
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    newStrings[2] = (int.Parse(newStrings[2]) + directoryOffset).ToString();
                    if(newStrings.Count>4) { newStrings[4] = (int.Parse(newStrings[4]) + directoryOffset).ToString(); }
                    formatPEline(newStrings);
                    break;
                case 194:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    newStrings[2] = (int.Parse(newStrings[2]) + directoryOffset).ToString();
                    if (newStrings.Count > 5) { newStrings[5] = (int.Parse(newStrings[5]) + directoryOffset).ToString(); }
                    formatPEline(newStrings);
                    break;
                case 196:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    if (newStrings.Count > 3) { newStrings[3] = (int.Parse(newStrings[3]) + directoryOffset).ToString(); }
                    if (newStrings.Count > 4) { newStrings[4] = (int.Parse(newStrings[4]) + directoryOffset).ToString(); }
                    formatPEline(newStrings);
                    break;
                case 198:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    newStrings[2] = (int.Parse(newStrings[2]) + directoryOffset).ToString();
                    if (newStrings.Count > 5) { newStrings[5] = (int.Parse(newStrings[5]) + directoryOffset).ToString(); }
                    formatPEline(newStrings);
                    break;
                case 202:
                    // Indices 1 to 3 and 7 and 8 are shifted; indices 4 to 6 keep their text.
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    newStrings[2] = (int.Parse(newStrings[2]) + directoryOffset).ToString();
                    newStrings[3] = (int.Parse(newStrings[3]) + directoryOffset).ToString();
                    newStrings[7] = (int.Parse(newStrings[7]) + directoryOffset).ToString();
                    newStrings[8] = (int.Parse(newStrings[8]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;
                case 204:
                    // Every field after the type is shifted.
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    for (int i = 1; i < newItems.Count; i++)
                    {
                        newItems[i] += directoryOffset;
                    }
                    formatPEline(newItems);
                    break;
                case 206:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    newStrings[1] = (int.Parse(newStrings[1]) + directoryOffset).ToString();
                    newStrings[2] = (int.Parse(newStrings[2]) + directoryOffset).ToString();
                    newStrings[3] = (int.Parse(newStrings[3]) + directoryOffset).ToString();
                    formatPEline(newStrings);
                    break;
                case 208:
                    newStrings = list.Trim().TrimEnd(';').Split(',').ToList();
                    // Index 5 points to the note and index 6 counts the leader pointers after it.
                    newStrings[5] = (int.Parse(newStrings[5]) + directoryOffset).ToString();
                    for (int i = 7; i < newStrings.Count; i++)
                    {
                        newStrings[i] = (int.Parse(newStrings[i]) + directoryOffset).ToString();
                    }

                    formatPEline(newStrings);
                    break;

                case 210:
                    // Index 2 counts the pointers that follow from index 3. With a count of 2,
                    // indices 3 and 4 are shifted.
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[1] += directoryOffset;
                    for (int i = 0; i < newItems[2]; i++)
                    {
                        newItems[3+i] += directoryOffset;

                    }
                    formatPEline(newItems);
                    break;
                case 216:
                    // Indices 1 to 3 are always shifted; indices 4 and 5 only when present and
                    // positive.
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[1] += directoryOffset;
                    newItems[2] += directoryOffset;
                    newItems[3] += directoryOffset;
                    if( newItems.Count > 4 && newItems[4] >0) {newItems[4] += directoryOffset; }
                    if( newItems.Count > 5 && newItems[5] > 0) { newItems[5] += directoryOffset; }
                    formatPEline(newItems);
                    break;
                case 218:
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[1] += directoryOffset;
                    newItems[2] += directoryOffset;
                    if( newItems.Count > 3) {newItems[3] += directoryOffset; }
                    formatPEline(newItems);
                    break;
                case 220:
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[1] += directoryOffset;
                    newItems[2] += directoryOffset;
                    newItems[3] += directoryOffset;
                    formatPEline(newItems);

                    break;
                case 222:
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    newItems[1] += directoryOffset;
                    newItems[2] += directoryOffset;
                    if (newItems.Count > 5) { newItems[5] += directoryOffset; }
                    formatPEline(newItems);
                    break;
                case 228:
                    // The record has two counted lists. Index 2 gives n pointers starting at index
                    // 3, then index 3+n gives m pointers starting at 4+n. With n = 2 and m = 1,
                    // indices 3, 4 and then 6 are shifted, while index 5 holds m and is kept.
                    // Index 1 is shifted only when positive.
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    if (newItems[1] > 0) { newItems[1] += directoryOffset; }
                    int count1 = newItems[2];
                    int count2 = newItems[3+ count1];

                    for (int i = 0; i < count1; i++)
                    {
                        newItems[3 + i] += directoryOffset;

                    }
                    for (int i = 0; i < count2; i++)
                    {
                        newItems[4 + count1 + i] += directoryOffset;

                    }
                 
                    formatPEline(newItems);
                    break;
                case 230:
                    // Index 8 counts the pointers that start at index 9; index 1 is shifted only
                    // when positive.
                    newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                    if (newItems[1] > 0) { newItems[1] += directoryOffset; }
                    int count = newItems[8];
                    for (int i = 0; i < count; i++)
                    {
                        newItems[9 + i] += directoryOffset;
                    }
                    formatPEline(newItems);
                    break;
                case 304:
                    // Only form 1 is handled, and it shifts index 2; every other form aborts the
                    // merge.
                    if (formNumber == 1)
                    {
                        newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                        newItems[2] += directoryOffset;
                        formatPEline(newItems);
                    }
                    else
                    {
                        throw new UnsupportedEntity(string.Format("Entity Not Supported ---{0} Form {1}---- Merge Aborted", entityType, formNumber));
                    }
                    break;
                case 402:
                    // Forms 1, 7, 14 and 15 shift every field from index 2. Forms 3, 9, 13 and 16
                    // shift from index 3, leaving index 2 unchanged. Any other form aborts the
                    // merge.
                    if (formNumber == 1 || formNumber == 7 || formNumber == 14 || formNumber == 15)
                    {
                        newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                        for (int i = 2; i < newItems.Count; i++)
                        {
                            newItems[i] += directoryOffset;
                        }
                        formatPEline(newItems);
                    }
                    else if (formNumber == 3 || formNumber == 9 || formNumber == 13 || formNumber == 16)
                    {
                        newItems = list.Trim().TrimEnd(';').Split(',').Select(int.Parse).ToList();
                        for (int i = 3; i < newItems.Count; i++)
                        {
                            newItems[i] += directoryOffset;
                        }
                        formatPEline(newItems);
                    }
                    else
                    {
                        throw new UnsupportedEntity(string.Format("Entity Not Supported ---{0} Form {1}--- Merge Aborted", entityType, formNumber));

                    }

                    break;


                // Types with no case are treated as holding no pointers. Their 64 data columns are
                // copied verbatim with a new back pointer and sequence number, and plineCount
                // keeps its second-file value, which matches because the line count does not
                // change.
                default:
                    foreach (var item in oldPEdata)
                    {
                        parameter1Data.Add(item.Substring(0, 64) + string.Format(" {0,7:D}P{1,7:D}", directory1Count, parameter1Count++));
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes a parsed record as parameter lines of at most 64 data columns, breaking only
        /// between fields. Each line ends with a blank, the seven-digit back pointer to the
        /// entity's first directory line, and P plus the next parameter sequence number, giving 80
        /// columns. The list's first element is removed, so callers must not reuse the list.
        /// </summary>
        private void formatPEline(List<int> pdata)
        {
            // The type is right-aligned in three columns and followed by a comma, so currentLength
            // starts at 4 for a three-digit type.
            string newPE = string.Format("{0,3:D},", pdata[0]);
            pdata.RemoveRange(0, 1);
            int currentLength = newPE.Length;
            int lines = 0;
            foreach (var item in pdata)
            {
                string x = string.Format("{0:D},", item);
                // currentLength includes the candidate field and its comma; if that passes 64, the
                // current line is closed first and the field starts a new one. At length 60, a
                // field "12345," brings the total to 66, so the line is padded from 60 to 64
                // columns and the field opens the next line with length 6.
                currentLength += x.Length;
                if (currentLength > 64)
                {
                    newPE = newPE.PadRight(64);
                    newPE += string.Format(" {0,7:D}P{1,7:D}", directory1Count, parameter1Count++);
                    parameter1Data.Add(newPE);
                    lines++;
                    newPE = "";
                    currentLength = x.Length;
                }
                newPE += x;
            }
            // The last comma becomes the record terminator, so the width counted for it still
            // holds.
            newPE = newPE.TrimEnd(',') + ";";
            newPE = newPE.PadRight(64);
            newPE += string.Format(" {0,7:D}P{1,7:D}", directory1Count, parameter1Count++);
            // Number of lines written, which addDELine2 stores as the parameter line count.
            plineCount =  lines+1;
            parameter1Data.Add(newPE);
        }
        /// <summary>
        /// Same layout as the int overload, but each field's text is kept as split, including
        /// blanks from the joined slices, so reals and untouched fields are copied verbatim. Each
        /// field counts its length plus one for its comma.
        /// </summary>
        private void formatPEline(List<string> pdata)
        {
            // A string argument ignores the D specifier, so only the three-column alignment
            // applies.
            string newPE = string.Format("{0,3:D},", pdata[0]);
            pdata.RemoveRange(0, 1);
            int currentLength = newPE.Length;
            int lines = 0;
            foreach (var item in pdata)
            {
                currentLength += item.Length + 1;
                if (currentLength > 64)
                {
                    newPE = newPE.PadRight(64);
                    newPE += string.Format(" {0,7:D}P{1,7:D}", directory1Count, parameter1Count++);
                    parameter1Data.Add(newPE);
                    lines++;
                    newPE = "";
                    currentLength = item.Length + 1;
                }
                newPE += item + ",";
            }
            newPE = newPE.TrimEnd(',') + ";";
            newPE = newPE.PadRight(64);
            newPE += string.Format(" {0,7:D}P{1,7:D}", directory1Count, parameter1Count++);
            plineCount = lines + 1;
            parameter1Data.Add(newPE);
        }
        private void formatPEline(List<int> pdata, string ElementName)
        {
            string newPE = string.Format("{0,3:D},", pdata[0]);
            pdata.RemoveRange(0, 1);
            int currentLength = newPE.Length;
            int lines = 0;

            foreach (var item in pdata)
            {
                string x = string.Format("{0:D},", item);
                currentLength += x.Length;
                if (currentLength > 64)
                {
                    newPE.PadRight(64);
                    newPE += string.Format(" {0,7:D}P{1,7:D}", directory1Count, parameter1Count++);
                    parameter1Data.Add(newPE);
                    lines++;
                }
                newPE += x;
            }

            ElementName += ";";
            currentLength += ElementName.Length;
            if (currentLength > 64)
            {
                newPE.PadRight(64);
                newPE += string.Format(" {0,7:D}P{1,7:D}", directory1Count, parameter1Count++);
                parameter1Data.Add(newPE);
                lines++;

            }
            newPE += ElementName;
            newPE = newPE.PadRight(64);
            newPE += string.Format(" {0,7:D}P{1,7:D}", directory1Count, parameter1Count++);
            parameter1Data.Add(newPE);
        }


        /// <summary>
        /// Loads every line of the second file into file2Lines, replacing any earlier contents. On
        /// failure the list is emptied and the exception is rethrown unchanged.
        /// </summary>
        private void readFile(string file2Name)
        {
            try
            {
                file2Lines.Clear();
                using (StreamReader sr = new StreamReader(file2Name))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        file2Lines.Add(line);
                    }
                }
            }
            catch (Exception)
            {
                file2Lines.Clear();
                throw;
            }
        }
        /// <summary>
        /// Writes the merged sections as ASCII in the order start, global, directory, parameter,
        /// terminate, replacing any existing file. newterminate1Data is set only by addTLine, so
        /// the last line written is the one built by the latest Merge.
        /// </summary>
        public void WriteFile(string outputFileName)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(outputFileName, false, Encoding.ASCII))
                {
                    sw.WriteLine(start1Data);
                    for (int i = 0; i < global1Data.Count; i++)
                    {
                        sw.WriteLine(global1Data[i]);
                    }
                    for (int i = 0; i < directory1Data.Count; i++)
                    {
                        sw.WriteLine(directory1Data[i]);
                    }
                    for (int i = 0; i < parameter1Data.Count; i++)
                    {
                        sw.WriteLine(parameter1Data[i]);
                    }
                    sw.WriteLine(newterminate1Data);

                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Rebuilds file1Lines from the merged sections in file order. Because file1Lines is the
        /// list handed to the constructor, the caller's list now holds the merged file, and the
        /// next Merge treats it as the first file.
        /// </summary>
        private void updateFile()
        {

            file1Lines.Clear();
            file1Lines.Add(start1Data);
            for (int i = 0; i < global1Data.Count; i++)
            {
                file1Lines.Add(global1Data[i]);
            }
            for (int i = 0; i < directory1Data.Count; i++)
            {
                file1Lines.Add(directory1Data[i]);
            }
            for (int i = 0; i < parameter1Data.Count; i++)
            {
                file1Lines.Add(parameter1Data[i]);
            }

            file1Lines.Add(newterminate1Data);
        }



    }
}
