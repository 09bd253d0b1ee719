/*
 * Reads and edits AutoCAD drawing databases for the export. It finds block definitions either as
 * separate drawings under the Block_DWGS folder or inside a configured template drawing, and lists
 * attribute tags, blocks, layouts, layers and external references from such drawings. Readers open
 * the drawing as a side database with read sharing, make it the working database and walk its
 * tables in a transaction; they return false when the file is missing or cannot be read. Region
 * helpers build closed regions from a point or a polyline and compare two regions by boolean
 * intersection to tell inside, partial overlap and reversed nesting. Opening helpers turn given
 * sizes or a block's geometry into a four-corner outline, and mergeDwgFiles copies one drawing's
 * model space and a layout into another drawing and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;


namespace RevitToDWG
{
    /// <summary>
    /// Holds no state of its own; methods share only the current setting from
    /// ReviToDWG_App.configManager and the host's WorkingDatabase, which each method that reads a
    /// side drawing points at that drawing before opening its tables.
    /// </summary>
    public static class AcadUtils
    {
        /// <summary>
        /// Looks for the block first as its own drawing Block_DWGS\&lt;blockName&gt;.dwg and reads
        /// the attribute definitions in that drawing's model space; failing that, and only if the
        /// template fallback is switched on, it reads the definitions inside the block record of
        /// that name in the template drawing. The out list is always a new list, and a false result
        /// always comes with that list empty.
        /// </summary>
        public static bool getAttributesList(string blockName, out List<string> attribsList)
        {
            var curSetting = ReviToDWG_App.configManager.GetCurSetting();
            bool bReturn = false;

            attribsList = new List<string>();
            //try to find the .dwg in the block directory
            string pathFile = ReviToDWG_App.getBaseDir() + "\\Block_DWGS\\" + blockName + ".dwg";

            // True when the tags come from a per-block drawing, whose model space holds them; the
            // template path switches this to false so the named block definition is read instead.
            bool bIsModel = true;

            //fallback to template dwg
            if (!File.Exists(pathFile))
            {
                // With the template fallback switched off, a missing block drawing ends the lookup
                // with an empty list.
                if (!curSetting.getbDoTemplateDWG()) return bReturn;

                pathFile = curSetting.getPathTemplateDrawing();
                string actualPath = "";
                if (!FindBlockInTemplate(pathFile, blockName, ref actualPath)) return false;

                // FindBlockInTemplate leaves actualPath empty when the configured template path
                // exists as given and fills it with the Block_DWGS-relative path when that one was
                // used, so only a non-empty value replaces pathFile.
                bIsModel = false;
                //found it in the otherwise configured ref file
                if (actualPath.Length > 0) pathFile = actualPath;
            }

            // A side database built without default drawing content and without a document, filled
            // only by ReadDwgFile; the using block disposes it on every return.
            using (var curDoc = new Autodesk.AutoCAD.DatabaseServices.Database(false, true))
            {

                try
                {
                    // Any read error, such as a locked or damaged file, yields false with the list
                    // still empty.
                    curDoc.ReadDwgFile(pathFile, FileOpenMode.OpenTryForReadShare, true, "");
                }
                catch
                {
                    return false;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = curDoc;

                using (Transaction trans = curDoc.TransactionManager.StartTransaction())
                {
                    // Open BlockTable
                    BlockTable acBlkTbl = curDoc.BlockTableId.GetObject(
                                             OpenMode.ForRead) as BlockTable;

                    // Open the BlockTableRecord to search
                    BlockTableRecord acBlkTblRec = null;
                    if (bIsModel)
                    {
                        acBlkTblRec = (BlockTableRecord)trans.GetObject(
                                                   acBlkTbl[BlockTableRecord.ModelSpace],
                                                   OpenMode.ForRead);
                    }
                    else
                    {
                        // The name is present here because FindBlockInTemplate checked
                        // BlockTable.Has on this same template file just before.
                        acBlkTblRec = (BlockTableRecord)trans.GetObject(
                            acBlkTbl[blockName],
                                                   OpenMode.ForRead);
                    }

                    foreach (ObjectId attId in acBlkTblRec)
                    {
                        // Only attribute definitions count; other entities of the record give null
                        // from the as-cast and are skipped. Tags are added in record order and
                        // duplicates are kept.
                        var attDef = trans.GetObject(attId, OpenMode.ForRead) as AttributeDefinition;
                        if (attDef == null) continue;

                        attribsList.Add (attDef.Tag);

                    } // for
                } // trans
            }

            // The transaction is disposed without a commit, which aborts it; nothing was opened
            // for write.
            return attribsList.Count > 0;
        }

        /// <summary>
        /// Reports whether the template drawing defines a block called blockname.
        /// actualTemplatePath comes back empty when dwgname itself exists and holds the
        /// Block_DWGS-relative path when that had to be used; it is set before the drawing is read,
        /// so it can be non-empty even when the result is false.
        /// </summary>
        private static bool FindBlockInTemplate(string dwgname, string blockname, ref string actualTemplatePath)
        {
            bool bReturn = false;

            var curSetting = ReviToDWG_App.configManager.GetCurSetting();


            string dwgNameUsed = dwgname;

            // The relative attempt joins the configured template path onto Block_DWGS rather than
            // dwgname; both callers pass that configured path, so the two are the same string.
            if (!File.Exists(dwgname))
            {
                //try relative
                string attemptRelative = ReviToDWG_App.getBaseDir() + "\\Block_DWGS\\" + curSetting.getPathTemplateDrawing();
                if (!File.Exists(attemptRelative)) return bReturn;

                dwgNameUsed = attemptRelative;
                actualTemplatePath = dwgNameUsed;
                
            }
            else 
            {
                actualTemplatePath = "";
            }

            using (var curDoc = new Autodesk.AutoCAD.DatabaseServices.Database(false, true))
            {

                try
                {
                    curDoc.ReadDwgFile(dwgNameUsed, FileOpenMode.OpenTryForReadShare, true, "");
                }
                catch
                {
                    return false;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = curDoc;

                using (Transaction trans = curDoc.TransactionManager.StartTransaction())
                {
                    // Open BlockTable
                    BlockTable acBlkTbl = curDoc.BlockTableId.GetObject(
                                             OpenMode.ForRead) as BlockTable;


                    // BlockTable.Has does the name lookup; no block record is opened.
                    bReturn = acBlkTbl.Has(blockname);
                } // trans
            }

            return bReturn;
        }
        /// <summary>
        /// Lists the names of ordinary block definitions in the configured template drawing.
        /// Returns false when neither the given nor the relative path exists, the drawing cannot be
        /// read or no block passes the filters below.
        /// </summary>
        public static bool getBlockListFromTemplate(out List<string> blocksList)
        {
            bool bReturn = false;

            var curSetting = ReviToDWG_App.configManager.GetCurSetting();

            blocksList = new List<string>();
            string pathFile = curSetting.getPathTemplateDrawing();
            // A template path that is not a file as given is treated as relative to Block_DWGS,
            // e.g. a setting of template.dwg becomes <base>\Block_DWGS\template.dwg.
            if (!File.Exists(pathFile))
            {
                string attemptRelative = ReviToDWG_App.getBaseDir() + "\\Block_DWGS\\" + pathFile;
                if (!File.Exists(attemptRelative)) return false;

                pathFile = attemptRelative;
            }

            
            using (var curDoc = new Autodesk.AutoCAD.DatabaseServices.Database(false, true))
            {

                try 
                { 
                    curDoc.ReadDwgFile(pathFile, FileOpenMode.OpenTryForReadShare, true, ""); 
                }
                catch 
                { 
                    return false; 
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = curDoc;//need to do this to enable AutoCAD managable code to get post the .NET API probs

                
                using (Transaction trans = curDoc.TransactionManager.StartTransaction())
                {
                    // Open BlockTable
                    BlockTable acBlkTbl = curDoc.BlockTableId.GetObject(
                                             OpenMode.ForRead) as BlockTable;

                    // Walks every record of the block table, including the model and paper space
                    // records, which the filters below drop.
                    var symTblEnum = acBlkTbl.GetEnumerator();
                    while (symTblEnum.MoveNext())
                    {
                        ObjectId blkTblId = symTblEnum.Current;

                        var blks = trans.GetObject(blkTblId, OpenMode.ForRead) as BlockTableRecord;
                        if (blks == null) continue;
                        // Layout records for model and paper spaces, attached references and
                        // overlaid references are not offered as blocks.
                        if (blks.IsLayout) { continue; }
                        if (blks.IsFromExternalReference) { continue; }
                        if (blks.IsFromOverlayReference) { continue; }

                        string defName = blks.Name;
                        // Names starting with an asterisk, the anonymous blocks, are skipped as
                        // well.
                        if (defName.Substring(0, 1) == "*") { continue; }

                        blocksList.Add(blks.Name);
                    } // for
                } // trans
            }//using

            bReturn = blocksList.Count > 0;
            return bReturn;
        }
       
        /// <summary>
        /// Resolves where a block's geometry comes from: Block_DWGS\&lt;blockName&gt;.dwg wins when
        /// it exists, otherwise the template drawing if the fallback is switched on. bWasInTemplate
        /// is written only on success; when the block is found nowhere it keeps the caller's value.
        /// </summary>
        public static bool findBlock(string blockName, ref bool bWasInTemplate, ref string actualPath)
        {
            var curSetting = ReviToDWG_App.configManager.GetCurSetting();

            bool bReturn = false;

            //try to find the .dwg in the block directory
            string pathFile = ReviToDWG_App.getBaseDir() + "\\Block_DWGS\\" + blockName + ".dwg";

            // actualPath starts as the per-block drawing path, whether or not that file exists.
            actualPath = pathFile;
            bReturn = (File.Exists(pathFile));

            if (bReturn) bWasInTemplate = false;
            //fallback to template dwg
            if (!bReturn && curSetting.getbDoTemplateDWG())
            {
                string actualBlockPath = "";
                // The template is searched only when the per-block drawing is missing, so a block
                // present in both places is always taken from its own drawing.
                bReturn = FindBlockInTemplate ( curSetting.getPathTemplateDrawing(), blockName, ref actualBlockPath);

                if (bReturn)
                {
                    bWasInTemplate = true;
                if (actualBlockPath.Length > 0) actualPath = actualBlockPath;
                }
            } // if

            return bReturn;
        }

        /// <summary>
        /// Replaces each character that the list below forbids with an underscore and leaves every
        /// other character as it is; e.g. A/B:C*1 becomes A_B_C_1.
        /// </summary>
        public static string checkBlockName(string blockNamePar)
        {
            string blockName = blockNamePar;
            char[] charArr = { '\\', '<', '>', '/', '?', '“', ':', ';', '*', '|', ',', '=', '´' };

            foreach (var thechar in charArr)
            {
                int nInd = blockName.IndexOf(thechar);
                // Each replacement searches again from the start; the loop ends because the
                // underscore is not in the list, so a replacement never creates a new match.
                while (nInd != -1)
                {
                    blockName = blockName.Substring(0, nInd) + "_" + blockName.Substring(nInd + 1);
                    nInd = blockName.IndexOf(thechar);
                }
            } // foreach

            return blockName;

        }
        /// <summary>
        /// Adds to bt a new block definition named blockName holding a single attribute definition
        /// tagged attName, inside the caller's transaction, which the caller must commit. On a name
        /// the database rejects, message receives the error text and ObjectId.Null is returned
        /// before anything is added.
        /// </summary>
        public static ObjectId createAttributeBlock( Transaction trans, BlockTable bt, string blockName, string attName, ref string message) 
        {

            ObjectId objId_BLK = ObjectId.Null;

            // Add below needs the block table open for write; UpgradeOpen switches it from read.
            bt.UpgradeOpen();

           
            // Create the block table record.
            BlockTableRecord btr = new BlockTableRecord();
            // Set name of block.
            try
            {
                // Setting Name validates the symbol name and throws an AutoCAD runtime exception
                // for a name it rejects.
                btr.Name = blockName;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                message = e.Message;
                return objId_BLK;
            }
            // Add block record to the block table.
            bt.Add(btr);
            // Both the record and the attribute definition are registered with the transaction, so
            // a commit keeps them and an abort discards them.
            trans.AddNewlyCreatedDBObject(btr, true);
            // Create the attribute definition.
            AttributeDefinition attDef = new AttributeDefinition();
            // SetDatabaseDefaults gives the definition the target database's current layer, colour
            // and similar entity defaults; only Tag is set beyond that, so position and prompt
            // keep their defaults.
            attDef.SetDatabaseDefaults(bt.Database);
            attDef.Tag = attName;
            btr.AppendEntity(attDef);
            trans.AddNewlyCreatedDBObject(attDef, true);

            objId_BLK = btr.Id;
            return objId_BLK;
        }


        /// <summary>
        /// Returns the id of layer layerName, creating it when absent as a copy of layer 0 with the
        /// name and the ACI colour col. A new layer lasts only if the caller commits the
        /// transaction on db.
        /// </summary>
        public static ObjectId getLayerId(Transaction trans, Database db, string layerName, int col)
        {
            ObjectId lyrid = ObjectId.Null;
            // Open the Layer table for read
            LayerTable acLyrTbl;
            acLyrTbl = trans.GetObject(db.LayerTableId,
                                           OpenMode.ForRead) as LayerTable;

            if (acLyrTbl.Has(layerName))
            {
                return acLyrTbl[layerName];
            }
            else
            {

                // The layer table is switched to write only on the creating path, so a lookup of
                // an existing layer leaves it open for read.
                acLyrTbl.UpgradeOpen();

                // Open the 0 layer
                LayerTableRecord zeroRec;
                zeroRec = trans.GetObject(acLyrTbl["0"],
                                              OpenMode.ForRead) as LayerTableRecord;

                // Cloning layer 0 gives the new layer 0's other settings, such as linetype and
                // lineweight; only the name and colour are overwritten.
                LayerTableRecord el = (LayerTableRecord)zeroRec.Clone();

                el.Name = layerName;

                // col is cast to short and taken as an AutoCAD Color Index, e.g. 1 gives ACI 1.
                el.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)col);

                // Add gives the new record its id; AddNewlyCreatedDBObject then lets the
                // transaction own the object.
                lyrid = acLyrTbl.Add(el);
                trans.AddNewlyCreatedDBObject(el, true);

                return lyrid;
            }

        }
        

        /// <summary>
        /// Converts an RGB triple to the colour index AutoCAD reports for that colour. Each channel
        /// is cast to byte unchecked, so values outside 0 to 255 wrap, e.g. 300 becomes 44 and -1
        /// becomes 255.
        /// </summary>
        public static short getColorIndex(int r, int g, int b)
        {
            Autodesk.AutoCAD.Colors.Color clrAutodesk = Autodesk.AutoCAD.Colors.Color.FromRgb((byte)r, (byte)g, (byte)b);

            short indCol = clrAutodesk.EntityColor.ColorIndex;
            return indCol;
        }

        /// <summary>
        /// Builds a closed region shaped as a 0.01 by 0.01 square centred on the XY of ptIns, for
        /// testing a point against other regions; Z is dropped. Returns null when region creation
        /// throws.
        /// </summary>
        public static Region getRegionFromPoint(Point3d ptIns)
        {
            Point2d pt2d = new Point2d(ptIns.X, ptIns.Y);
            Polyline plTest = new Polyline(4);

            // Walks the square from its lower-left corner anticlockwise; for ptIns (10, 20) the
            // corners are (9.995, 19.995), (10.005, 19.995), (10.005, 20.005) and (9.995, 20.005).
            Vector2d vect = new Vector2d(-0.005, -0.005);
            pt2d += vect;
            plTest.AddVertexAt(0, pt2d, 0, 0, 0);

            vect = new Vector2d(0.01, 0);
            pt2d += vect;
            plTest.AddVertexAt(1, pt2d, 0, 0, 0);

            vect = new Vector2d(0, 0.01);
            pt2d += vect;
            plTest.AddVertexAt(2, pt2d, 0, 0, 0);

            vect = new Vector2d(-0.01, 0);
            pt2d += vect;
            plTest.AddVertexAt(3, pt2d, 0, 0, 0);

            plTest.Closed = true;

            Region reg = null;
            DBObjectCollection pcs = new DBObjectCollection();
            // Region.CreateFromCurves takes separate curves, so the closed polyline is exploded
            // into its four line segments first.
            plTest.Explode(pcs);
            DBObjectCollection setRegion;
            try
            {
                setRegion = Region.CreateFromCurves(pcs);
            }
            catch { return null; }

            // The four segments form one loop, so the first region in the result is the square.
            reg = (Region)setRegion[0];


            return reg;
        }
        /// <summary>
        /// Turns the lightweight polyline behind idPoly into a region; returns null when the entity
        /// is missing or not a Polyline, or when its segments give other than exactly one region.
        /// </summary>
        public static Region pCreateRegionFromId(ObjectId idPoly, Transaction trans)
        {
            DBObjectCollection setPoly;
            if (!createCurveSegments(out setPoly, idPoly, trans)) return null;

            DBObjectCollection setRegion = Region.CreateFromCurves(setPoly);
            if (setRegion.Count != 1) return null;

            Region reg = (Region)setRegion[0];
            return reg;
        }

        /// <summary>
        /// Explodes the polyline at IdObject into separate curves for region building; setPoly is
        /// always a new collection and stays empty on false. Only the lightweight Polyline type
        /// qualifies; Polyline2d and any other entity type return false.
        /// </summary>
        public static bool createCurveSegments(out DBObjectCollection setPoly, ObjectId IdObject, Transaction trans)
        {
            Entity entPoly = null;
            Polyline poly = null;
            Polyline2d poly2d = null;
            setPoly = new DBObjectCollection();
            entPoly = trans.GetObject(IdObject, OpenMode.ForRead) as Entity;
            if (entPoly == null) return false;



            poly = entPoly as Polyline;
            if (poly == null) return false;

            // Explode fills setPoly with new line and arc objects that are not in the database;
            // the polyline itself stays unchanged.
            poly.Explode(setPoly);

            return true;
        }

        /// <summary>
        /// Checks the polyline idInner against region pOuter; the reversed-nesting flag stays local
        /// here, and only bIntersect and bIsInside go back to the caller.
        /// </summary>
        public static bool bTestIfInside(Region pOuter, ObjectId idInner, ref bool bIntersect, ref bool bIsInside, Transaction trans)
        {
            bool bWrongInclusion = false;
            return bTestContainedOrInside(false, pOuter, idInner, ref bIntersect, ref bIsInside, ref bWrongInclusion, trans);
        }
        /// <summary>
        /// Checks region pInner against the polyline idOuter; bIsContained comes back true when
        /// pInner lies within it, and bWrongInclusion when the nesting is the other way round.
        /// </summary>
        public static bool bTestIfContained(Region pInner, ObjectId idOuter, ref bool bIntersect, ref bool bIsContained,  ref bool bWrongInclusion, Transaction trans)
        {
            return bTestContainedOrInside(true, pInner, idOuter, ref bIntersect, ref bIsContained, ref bWrongInclusion, trans);
        }

        /// <summary>
        /// Compares pReg1 with the region built from idOther and sets at most one of the three
        /// flags, all cleared first. bContainedTest picks which region is expected inside: true
        /// means pReg1, false means the region from idOther. Returns false only when idOther yields
        /// no region; a true result with no flag set covers no overlap, the sum match below, and
        /// overlaps of 0.005 or less.
        /// </summary>
        public static bool bTestContainedOrInside(bool bContainedTest, Region pReg1, ObjectId idOther, ref bool bIntersect, ref bool bIsInside, ref bool bWrongInclusion, Transaction trans)
        {
            bIntersect = false;
            bIsInside = false;
            bWrongInclusion = false;

            Region pReg2 = pCreateRegionFromId(idOther, trans);
            if (pReg2 == null) return false;


            double area1;
            double realArea1;
            double realArea2;

            // realArea1 always holds the area of the region expected inside and realArea2 the area
            // of the one expected outside.
            if (bContainedTest)
            {
                realArea1 = pReg1.Area;
                realArea2 = pReg2.Area;
            }
            else
            {
                realArea1 = pReg2.Area;
                realArea2 = pReg1.Area;
            }

            // BooleanOperation changes the region it is called on, so it runs on a clone and the
            // caller's pReg1 keeps its shape.
            Region tempReg = (Region)pReg1.Clone();
            tempReg.BooleanOperation(BooleanOperationType.BoolIntersect, pReg2);


            // IsNull means the regions share no area, which returns true with no flag set.
            if (!tempReg.IsNull)
            {

                area1 = tempReg.Area;
                // An intersection area equal to the sum of both areas within 0.00001 returns at
                // once with no flag set.
                if (Math.Abs(area1 - (realArea1 + realArea2)) < 0.00001)
                {
                    return true; //no problem
                }

                // If the expected inner region loses no more than 0.005 of area to the
                // intersection, it lies inside; e.g. inner 4, outer 100 and overlap 4 give 0 and
                // set bIsInside.
                double extraArea1 = realArea1 - area1;
                if (Math.Abs(extraArea1) > 0.005)
                {

                    // Otherwise, if the expected outer region is the one almost fully covered, the
                    // nesting is reversed; e.g. expected inner 100, expected outer 4 and overlap 4
                    // give 96 and then 0, setting bWrongInclusion.
                    double extraArea2 = realArea2 - area1;
                    if (Math.Abs(extraArea2) > 0.005)
                    {

                        // Neither region is covered, so a shared area above 0.005 counts as a
                        // partial overlap; e.g. areas 4 and 4 overlapping by 2 set bIntersect.
                        if (Math.Abs(area1) > 0.005)
                            bIntersect = true;
                    }
                    else
                    {
                        bWrongInclusion = true;
                    }
                }
                else
                {
                    bIsInside = true;
                }
            }



            return true;
        }

        /// <summary>
        /// Gives the four corners of an opening's footprint in the opening's own coordinates: a
        /// rectangle centred on the origin with opWidth along X and wallThickness along Y. When
        /// either size is 0.001 or less the outline is measured from the block geometry instead.
        /// The corners run bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        public static bool getOpeningExtents(bool bIsDoor, double wallThickness, double opWidth, ObjectId blockId, out List<Point3d> ptListe, Autodesk.AutoCAD.DatabaseServices.Transaction tr)
        {
            bool bReturn = false;
            ptListe = new List<Point3d>();

            // E.g. opWidth 0.9 and wallThickness 0.2 give (-0.45, -0.1), (-0.45, 0.1), (0.45, 0.1)
            // and (0.45, -0.1).
            if (wallThickness > 0.001 && opWidth > 0.001)
            {
                //make rectangle
                //start at bottom left corner (not true/enough for windows)
                Point3d pt = new Point3d(-opWidth * 0.5, -wallThickness * 0.5, 0.0);
                ptListe.Add(pt);


                Vector3d vecCur = new Vector3d(0, +wallThickness, 0);
                pt += vecCur;
                ptListe.Add(pt);

                vecCur = new Vector3d(+opWidth, 0, 0);
                pt += vecCur;
                ptListe.Add(pt);

                vecCur = new Vector3d(0, -wallThickness, 0);
                pt += vecCur;
                ptListe.Add(pt);

                bReturn = true;
            }
            else
            {
                // A given opWidth above 0.001 still fixes the X span there; the Y span, and
                // otherwise the X span too, is then measured from the block.
                bReturn = getDimensionsFromBlock (blockId, bIsDoor,  ref wallThickness, ref opWidth, ref ptListe, tr);
            }

            return bReturn;
        }

        /// <summary>
        /// Measures an opening's outline from the entities of block definition blockId: lines
        /// parallel to the X axis, and for doors the arc end nearer that axis, set the Y span and,
        /// without a given width, the X span. Returns false when the measured Y span is under 0.001
        /// with both edges on the same side of the axis; otherwise appends four corners to ptListe
        /// in the order used by getOpeningExtents.
        /// </summary>
        public static bool getDimensionsFromBlock(ObjectId blockId, bool bIsDoor,  ref double thickness, ref double width, ref List<Point3d> ptListe, Autodesk.AutoCAD.DatabaseServices.Transaction tr)
        {
            bool bReturn = false;


            Extents3d extBoundingLines, extBlock;
            // ln2dRef is the X axis through the block origin; it serves both as the direction
            // lines must follow and as the line arc ends are measured from.
            Line2d ln2dRef = new Line2d(new Point2d (0.0, 0.0), new Vector2d(1.0, 0.0));
            // Both tolerance parts are 0.001, so a line whose ends differ in Z by more than that,
            // or which is more than that off parallel, is ignored.
            Tolerance tolCur = new Tolerance (0.001, 0.001);

            Autodesk.AutoCAD.Geometry.Vector3d vectZ = new Autodesk.AutoCAD.Geometry.Vector3d (0, 0, 1);
            bool bBoundsFound = false;


            extBoundingLines = new Extents3d();
            extBlock = new Extents3d();

            BlockTableRecord blkDef = tr.GetObject(blockId, OpenMode.ForRead) as BlockTableRecord;
            foreach (ObjectId objtId in blkDef)
            {
                Entity objt = tr.GetObject(objtId, OpenMode.ForRead) as Entity;
                Autodesk.AutoCAD.Runtime.RXClass oRxClass = objt.GetRXClass();
                string dxfName = oRxClass.DxfName;
                extBlock.AddExtents(objt.GeometricExtents);

                // Entities are told apart by DXF class name; anything other than LINE and ARC
                // leaves the bounds untouched.
                switch (dxfName)
                {

                    case "LINE":
                        {
                            Line ln = objt as Line;
                            Point3d pt1 = ln.StartPoint;
                            Point3d pt2 = ln.EndPoint;
                            // continue inside the switch moves on to the next entity of the
                            // foreach, dropping this line.
                            if (Math.Abs(pt2.Z - pt1.Z) > tolCur.EqualVector)
                                continue;


                            Line2d ln2dCur = new Line2d(new Point2d(pt1.X, pt1.Y), new Point2d(pt2.X, pt2.Y));
                            // Only lines running along X, in either direction, count; their
                            // extents widen both the X and the Y spans.
                            if (!ln2dCur.IsParallelTo(ln2dRef, tolCur))
                                continue;


                            extBoundingLines.AddExtents(objt.GeometricExtents);
                            bBoundsFound = true;
                            break;
                        }
                    case "ARC":
                        {
                            // For windows an arc leaves the switch without touching the bounds.
                            if (!bIsDoor)
                            {
                                break;
                            }


                            Arc arc = objt as Arc;
                            // Arcs must lie in a plane facing +Z; an arc whose normal points along
                            // -Z is skipped.
                            if (!arc.Normal.IsCodirectionalTo(vectZ, tolCur))
                                continue;

                            Point3d ptCenter = arc.Center;
                            double radius = arc.Radius;
                            double startAngle = arc.StartAngle;
                            double endAngle = arc.EndAngle;
                            // The arc's end points follow from centre, radius and the start and
                            // end angles measured from +X; e.g. centre (0, 0), radius 0.9 and
                            // angles 0 and π/2 give (0.9, 0) and (0, 0.9).
                            Point3d pt1 = new Point3d(ptCenter.X + radius * Math.Cos(startAngle), ptCenter.Y + radius * Math.Sin(startAngle), ptCenter.Z);
                            Point3d pt2 = new Point3d(ptCenter.X + radius * Math.Cos(endAngle), ptCenter.Y + radius * Math.Sin(endAngle), ptCenter.Z);

                            Point2d pt12d = new Point2d(pt1.X, pt1.Y);
                            Point2d pt22d = new Point2d(pt2.X, pt2.Y);

                            // Only the end nearer the X axis is added, e.g. (0.9, 0) rather than
                            // (0, 0.9) in the case above, so the far end of the arc does not widen
                            // the Y span.
                            if (ln2dRef.GetDistanceTo(pt12d) < ln2dRef.GetDistanceTo(pt22d))
                                extBoundingLines.AddPoint(pt1);
                            else
                                extBoundingLines.AddPoint(pt2);
                            break;
                        }




                }

            } // foreach


            Point3d ptMin = extBoundingLines.MinPoint;
            Point3d ptMax = extBoundingLines.MaxPoint;


            double minY, maxY, minX, maxX;
            // Min and max are taken again per axis so each span is ordered however the extents
            // were built.
            minY = Math.Min(ptMin.Y, ptMax.Y);
            maxY = Math.Max(ptMin.Y, ptMax.Y);

            minX = Math.Min(ptMin.X, ptMax.X);
            maxX = Math.Max(ptMin.X, ptMax.X);



            // Math.Sign returns 0 for zero, so an edge exactly on the axis counts as a different
            // sign from the other edge and both checks below are skipped.
            if (Math.Sign(minY) == Math.Sign(maxY))
            {
                // Both edges on one side of the axis and less than 0.001 apart means no usable
                // thickness, so no corners are added.
                if (Math.Abs(minY - maxY) < tolCur.EqualPoint) return false;

                // Doors are made symmetric about the X axis by mirroring the edge farther from it;
                // e.g. minY 0.05 and maxY 0.25 give minY -0.25, so the span becomes -0.25 to 0.25.
                if (bIsDoor)
                {
                    if (Math.Abs(maxY) > Math.Abs(minY))
                        minY = -maxY;
                    else maxY = -minY;

                }
            }

            // A given width overrides the measured X span and centres it, e.g. width 1.0 gives
            // -0.5 to 0.5.
            if (Math.Abs(width) > 0.001)
            {
                minX = -width * 0.5;
                maxX = width * 0.5;
            }

            // Corners are appended to whatever ptListe already holds.
            Point3d ptHere = new Point3d(minX, minY, 0);
            ptListe.Add(ptHere);

            ptHere = new Point3d(minX, maxY, 0);
            ptListe.Add(ptHere);

            ptHere = new Point3d(maxX, maxY, 0);
            ptListe.Add(ptHere);

            ptHere = new Point3d(maxX, minY, 0);
            ptListe.Add(ptHere);

            bReturn = true;

            return bReturn;
        }


        /// <summary>
        /// Copies the drawing dwgToBeInserted into the drawing dwgTarget and saves the result over
        /// dwgTarget: the source comes in as a block definition, its entities are copied into model
        /// space and the definition is erased. With bIsLayout the source's Layout1 is also imported
        /// and scaled by scaleFactor, the paper-space view is centred on that layout's contents and
        /// the layout may be renamed. Returns false when a drawing cannot be read, the layout
        /// import fails or the save throws.
        /// </summary>
        public static bool mergeDwgFiles(string dwgTarget, string dwgToBeInserted, bool bIsLayout, string LayoutNamePar, double scaleFactor)
        {
            bool bReturn = false;

            string strInsertBlockName;

            ObjectIdCollection objIdsExt = new ObjectIdCollection();
            ObjectIdCollection objIdsNew = new ObjectIdCollection();

            Dictionary<ObjectId, ObjectIdCollection> dictExt = new Dictionary<ObjectId, ObjectIdCollection>();

            string LayoutName = "";
            string LayoutNameNew = "";
            bool bRenameLayout = false;
            // LayoutNamePar selects the layout: empty imports Layout1 under its own name, a plain
            // name imports into that layout, and a leading asterisk asks for Layout1 to be renamed
            // afterwards, e.g. *Sheet A gives LayoutNameNew Sheet A and an empty LayoutName.
            if (LayoutNamePar.Length > 0)
            {

                if (LayoutNamePar[0] == '*')
                {
                    LayoutNameNew = LayoutNamePar.Substring(1);
                    bRenameLayout = true;
                    LayoutName = "";
                }
                else
                {
                    LayoutName = LayoutNamePar;

                }


            }


            // The block name is the 36 characters after the last backslash of the inserted file's
            // path; the path must have at least that many characters there, or Substring throws.
            int posCur = dwgToBeInserted.LastIndexOf('\\');
            if (posCur == -1) posCur = 0;
            strInsertBlockName = dwgToBeInserted.Substring(posCur + 1, 36);




            // Not in a using: each return path disposes curDb itself.
            Database curDb = new Database(false, true);
            {

                try
                {
                    // The target is read with ReadWrite sharing; a failing read returns false.
                    curDb.ReadDwgFile(dwgTarget, System.IO.FileShare.ReadWrite, true, "");
                }
                catch (Autodesk.AutoCAD.Runtime.Exception e)
                {
                    string strError = e.Message;
                    curDb.Dispose();
                    return false;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = curDb;//need to do this to enable AutoCAD managable code to get post the .NET API probs

                // All edits to the target run in this one transaction and are kept only by the
                // Commit at its end; returning early disposes it without commit.
                using (Transaction trans = curDb.TransactionManager.StartTransaction())
                {

                    // Open the BlockTable
                    BlockTable accBlkTbl = trans.GetObject(curDb.BlockTableId, OpenMode.ForWrite) as BlockTable;

                    // PPUtils.insertBlockIntoDwg returns the id of a block table record in curDb
                    // whose entities are copied to model space below.
                    ObjectId idNew = PPUtils.insertBlockIntoDwg(dwgToBeInserted, strInsertBlockName, false, ref accBlkTbl, ref curDb);


                    BlockTableRecord btrTarget = (BlockTableRecord)trans.GetObject(accBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    // Open the block table record for read
                    BlockTableRecord bktr = (BlockTableRecord)trans.GetObject(idNew, OpenMode.ForRead);


                    // Step through each object in the inserted block and
                    // copy it into model space
                    foreach (ObjectId acObjId in bktr)
                    {
                        // Each entity is cloned and appended, so model space gets its own copies
                        // and the block definition can be erased afterwards.
                        Entity ent = trans.GetObject(acObjId, OpenMode.ForRead) as Entity;

                        Entity entity = (Entity)(ent.Clone());
                        btrTarget.AppendEntity(entity);
                        trans.AddNewlyCreatedDBObject(entity, true);
                    }


                    //remove origin block
                    bktr.UpgradeOpen();
                    bktr.Erase();

                    if (bIsLayout)
                    {

                        // Imports the source's Layout1 into LayoutName, or into a new layout when
                        // it is empty; a false result abandons the whole merge without saving.
                        if (!ImportLayout(ref curDb, "Layout1", dwgToBeInserted, LayoutName, scaleFactor))
                        {
                            trans.Dispose();
                            curDb.Dispose();
                            return false;
                        }


                        // not handled by ImportLayout
                        if (LayoutName.Length == 0)
                        {

                            // With no target layout named, the source's first paper-space viewport
                            // is cloned into the target's Layout1 and scaled about the origin, and
                            // the first viewport met in that layout is erased.
                            Viewport viewPortToBeCloned = null;
                            using (Database ext_extDb = new Database(false, true))
                            {
                                try
                                {
                                    // The source drawing is read again in a second side database
                                    // because ImportLayout has already disposed its own.
                                    ext_extDb.ReadDwgFile(dwgToBeInserted, System.IO.FileShare.ReadWrite, true, "");
                                }
                                catch (Autodesk.AutoCAD.Runtime.Exception e)
                                {
                                    string strError = e.Message;
                                    trans.Dispose();
                                    curDb.Dispose();
                                    return false;
                                }


                                using (Transaction ext_extTrans = ext_extDb.TransactionManager.StartTransaction())
                                {
                                    // the layout dictionary is made up of strings and layout objectIds
                                    // that exist inside this dictionary
                                    DBDictionary layoutDict = (DBDictionary)ext_extTrans.GetObject(ext_extDb.LayoutDictionaryId,
                                       OpenMode.ForRead);

                                    // open the layout via the object id stored in the layout dictionary
                                    ObjectId layoutId = layoutDict.GetAt("Layout1");
                                    Layout thisLayout = (Layout)ext_extTrans.GetObject(layoutId, OpenMode.ForRead);

                                    // get the paperspace block table record
                                    ObjectId blkId = thisLayout.BlockTableRecordId;
                                    BlockTableRecord thisBT = (BlockTableRecord)ext_extTrans.GetObject(blkId,
                                       OpenMode.ForRead);

                                    // Step through each object in paper space
                                    foreach (ObjectId acObjId in thisBT)
                                    {
                                        DBObject obj = ext_extTrans.GetObject(acObjId, OpenMode.ForRead);
                                        Autodesk.AutoCAD.Runtime.RXClass oRxClass = obj.GetRXClass();
                                        string dxfName = oRxClass.DxfName;
                                        // The loop stops at the first entity whose DXF name is
                                        // VIEWPORT, in record order; without one nothing below
                                        // changes.
                                        if (dxfName.CompareTo("VIEWPORT") == 0)
                                        {
                                            viewPortToBeCloned = obj as Viewport;
                                            break;
                                        }
                                    }

                                    //scale objects to match
                                    if (viewPortToBeCloned != null)
                                    {
                                        Viewport vpt = (Viewport)(viewPortToBeCloned.Clone());

                                        ObjectIdCollection objIdsVpt = new ObjectIdCollection();
                                        objIdsVpt.Add(viewPortToBeCloned.ObjectId);

                                        DBDictionary ext_curLayoutDict = (DBDictionary)trans.GetObject(curDb.LayoutDictionaryId, OpenMode.ForRead);

                                        // LayoutName is empty in this branch, so the cloned
                                        // viewport goes to Layout1 and the later lookups use that
                                        // name too.
                                        if (LayoutName.Length == 0) LayoutName = "Layout1";

                                        ObjectId curLayoutDictId = ext_curLayoutDict.GetAt(LayoutName);
                                        Layout ext_curLayout = (Layout)trans.GetObject(curLayoutDictId, OpenMode.ForRead);


                                        ObjectId ext_curLayoutBlkId = ext_curLayout.BlockTableRecordId;
                                        BlockTableRecord ext_curLayoutBlockTableRecord = (BlockTableRecord)trans.GetObject(ext_curLayoutBlkId, OpenMode.ForRead);

                                        // Scaling about the WCS origin by scaleFactor; e.g. 2
                                        // moves a viewport centred at (10, 5) to (20, 10) and
                                        // doubles its size.
                                        Matrix3d mat = Matrix3d.Scaling(scaleFactor, new Point3d(0, 0, 0));



                                        IdMapping idmapOldToNew = new IdMapping();
                                        // WblockCloneObjects copies across databases and records
                                        // each source id with its new id in idmapOldToNew; Ignore
                                        // keeps existing symbol records of the same name in the
                                        // target.
                                        ext_extDb.WblockCloneObjects(objIdsVpt, ext_curLayoutBlockTableRecord.ObjectId, idmapOldToNew, DuplicateRecordCloning.Ignore, false);

                                        //scale:
                                        foreach (ObjectId objtIdFirstNew in objIdsVpt)
                                        {
                                            ObjectId objtIdNew = new ObjectId();
                                            // Ids missing from the map were not cloned and are
                                            // skipped.
                                            if (!idmapOldToNew.Contains(objtIdFirstNew))
                                                continue;
                                            objtIdNew = idmapOldToNew[objtIdFirstNew].Value;

                                            Entity objt = (Entity)trans.GetObject(objtIdNew, OpenMode.ForWrite);
                                            objt.TransformBy(mat);
                                        }


                                        //finally remove the first viewport of the target layout
                                        ObjectId idVPToRemove = ObjectId.Null;
                                        // The first VIEWPORT in record order is picked during the
                                        // loop and erased only after the loop ends.
                                        foreach (ObjectId objId in ext_curLayoutBlockTableRecord)
                                        {
                                            Entity obj = trans.GetObject(objId, OpenMode.ForWrite) as Entity;
                                            Autodesk.AutoCAD.Runtime.RXClass oRxClass = obj.GetRXClass();
                                            string dxfName = oRxClass.DxfName;
                                            if (dxfName.CompareTo("VIEWPORT") == 0)
                                            {
                                                if (idVPToRemove.IsNull)
                                                {
                                                    idVPToRemove = objId;
                                                    break;
                                                }
                                            }
                                        }
                                        if (!idVPToRemove.IsNull)
                                        {
                                            Entity entVP = trans.GetObject(idVPToRemove, OpenMode.ForWrite) as Entity;
                                            entVP.Erase();
                                        }
                                    }
                                }
                            }

                        }
                    }

                    // The active model-space viewport record is fitted to the drawing extents
                    // before the layout handling below.
                    ViewportTable vpBt = (ViewportTable)trans.GetObject(curDb.ViewportTableId, OpenMode.ForRead);
                    ViewportTableRecord vpBlkTblRecAct = (ViewportTableRecord)
                           trans.GetObject(vpBt["*Active"], OpenMode.ForWrite);
                    SetViewportToExtents(curDb, ref vpBlkTblRecAct);








                    if (bIsLayout)
                    {
                        // TileMode false switches the drawing to paper space.
                        curDb.TileMode = false;


                        // CurrentLayout is set only when the layout manager reports a current
                        // layout; if switching to LayoutName throws, the error is dropped and the
                        // steps below still run.
                        LayoutManager layout_mgr = LayoutManager.Current;
                        if (layout_mgr.CurrentLayout.Length > 0)
                        {
                            try
                            {
                                layout_mgr.CurrentLayout = LayoutName;
                            }
                            catch (System.SystemException e)
                            {
                                string message = e.Message;
                            }

                            // the paperspace viewport object is the largest one that covers
                            // this layout. There exists only one of these per layout; a new
                            // named layout has none (its viewports are left out on import).
                            Extents3d extMax = new Extents3d();

                            // The paper-space viewport is looked up only when the database has
                            // one; without it no centring and no renaming happen.
                            Viewport vptPaperspace = curDb.PaperSpaceVportId.IsNull ? null : trans.GetObject(curDb.PaperSpaceVportId, OpenMode.ForWrite) as Viewport;
                            if (vptPaperspace != null)
                            {

                                DBDictionary ext_curLayoutDict = (DBDictionary)trans.GetObject(curDb.LayoutDictionaryId, OpenMode.ForRead);

                                if (LayoutName.Length == 0) LayoutName = "Layout1";

                                ObjectId curLayoutDictId = ext_curLayoutDict.GetAt(LayoutName);
                                Layout ext_curLayout = (Layout)trans.GetObject(curLayoutDictId, OpenMode.ForRead);


                                ObjectId ext_curLayoutBlkId = ext_curLayout.BlockTableRecordId;
                                BlockTableRecord ext_curLayoutBlockTableRecord = (BlockTableRecord)trans.GetObject(ext_curLayoutBlkId, OpenMode.ForRead);

                                // extMax collects the extents of every entity in the layout,
                                // skipping any entity whose GeometricExtents throws.
                                foreach (ObjectId objtId in ext_curLayoutBlockTableRecord)
                                {

                                    Entity objt = (Entity)trans.GetObject(objtId, OpenMode.ForWrite);


                                    Extents3d extCur;
                                    try
                                    {
                                        extCur = objt.GeometricExtents;
                                    }
                                    catch
                                    {
                                        continue;
                                    }

                                    extMax.AddExtents(extCur);
                                }

                                //REALLY try to position at center

                                Point3d ptPrevCenter = new Point3d((extMax.MaxPoint.X + extMax.MinPoint.X) * 0.5, (extMax.MaxPoint.Y + extMax.MinPoint.Y) * 0.5, 0);


                                Point3d viewCenterUcs = vptPaperspace.CenterPoint;
                                Vector3d viewDirection = vptPaperspace.ViewDirection;
                                Point2d ptViewCenter = vptPaperspace.ViewCenter;
                                Point3d ptTarget = vptPaperspace.ViewTarget;
                                double twistAngle = vptPaperspace.TwistAngle;
                                double viewHeight = vptPaperspace.ViewHeight;
                                double viewWidth = vptPaperspace.ViewHeight * vptPaperspace.Width / vptPaperspace.Height;



                                double widthBlock = extMax.MaxPoint.X - extMax.MinPoint.X;
                                double heightBlock = extMax.MaxPoint.Y - extMax.MinPoint.Y;



                                double ratioAspect = vptPaperspace.Width / vptPaperspace.Height;


                                // Builds the WCS-to-DCS transform from view direction, target and
                                // twist as SetViewportToExtents does, and a paper-space mapping
                                // from the viewport's centre and its height-to-view-height ratio;
                                // the centre set below comes from ptPrevCenter directly.
                                Matrix3d mat1 = Matrix3d.PlaneToWorld(viewDirection);
                                mat1 = mat1.PreMultiplyBy(Matrix3d.Displacement(ptTarget - Point3d.Origin));
                                Matrix3d matWCS2DCS = mat1.PreMultiplyBy(Matrix3d.Rotation(-twistAngle, viewDirection, ptTarget));
                                mat1 = Matrix3d.Displacement(viewCenterUcs - new Point3d(ptViewCenter.X, ptViewCenter.Y, 0));
                                Matrix3d matOrtho = mat1.PreMultiplyBy(Matrix3d.Scaling(vptPaperspace.Height / vptPaperspace.ViewHeight, viewCenterUcs));
                                Matrix3d matDCS2WCS = matWCS2DCS.Inverse();
                                Matrix3d matWCS2UCS = matDCS2WCS.PreMultiplyBy(matOrtho);
                                Matrix3d matUCS2WCS = matWCS2UCS.Inverse();

                                Point3d vpptCenter = ptPrevCenter.TransformBy(matWCS2UCS);
                                vpptCenter = ptPrevCenter.TransformBy(matUCS2WCS);



                                // The view is centred on the middle of the layout contents; e.g.
                                // extents (0, 0) to (400, 200) give ViewCenter (200, 100) and,
                                // from the next line, ViewHeight 200.
                                vptPaperspace.ViewCenter = new Point2d(ptPrevCenter.X, ptPrevCenter.Y);
                                // The view height is set to the Y span of the contents.
                                vptPaperspace.ViewHeight = heightBlock;
                                // UpdateDisplay applies the changed view properties to the
                                // viewport.
                                vptPaperspace.UpdateDisplay();


                                // not handled by ImportLayout
                                if (bRenameLayout)
                                {
                                    // Renaming runs after the lookups above, which find the layout
                                    // by its imported name; a failing rename is dropped and the
                                    // merge continues.
                                    try
                                    {
                                        layout_mgr.RenameLayout(LayoutName, LayoutNameNew);
                                    }
                                    catch (System.Exception e)
                                    {
                                        string s = e.Message;

                                    }



                                }
                            }
                        }



                    }
                    // Commit keeps every change made to curDb in this transaction; the save below
                    // writes them to disk.
                    trans.Commit();
                }

            }

            //copy to target name
            try
            {
                // Saves over the target path in the AC1027 DWG format; a failing save disposes the
                // database and returns false.
                curDb.SaveAs(dwgTarget, DwgVersion.AC1027);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                string strError = e.Message;
                curDb.Dispose();
                return false;
            }

            curDb.Dispose();

            bReturn = true;
            return bReturn;
        }

        /// <summary>
        /// Copies the entities of layout layoutName in extFileName into acCurDb, either into the
        /// existing layout targetLayout or into a new layout, and scales them about the origin by
        /// scaleFactor. Returns false only when the source has no layout of that name; a read
        /// failure of the source is not caught here and reaches the caller as an exception.
        /// </summary>
        private static bool ImportLayout(ref Database acCurDb, string layoutName, string extFileName, string targetLayout, double scaleFactor)
        {
            bool bReturn = true;

            using (Database extdb = new Database(false, true))
            {

                extdb.ReadDwgFile(extFileName, FileOpenMode.OpenForReadAndAllShare, true, "");

                using (Transaction exttr = extdb.TransactionManager.StartTransaction())
                {
                    // the layout dictionary is made up of strings and layout objectIds
                    // that exist inside this dictionary
                    DBDictionary layoutDict = (DBDictionary)exttr.GetObject(extdb.LayoutDictionaryId, OpenMode.ForRead);
                    if (layoutDict.Contains(layoutName))
                    {
                        Layout extLayout = (Layout)layoutDict.GetAt(layoutName).GetObject(OpenMode.ForRead);
                        BlockTableRecord extbtr = (BlockTableRecord)exttr.GetObject(extLayout.BlockTableRecordId, OpenMode.ForRead);

                        // get all the objects (all tabs are objects too), we will copy from external database 
                        // to current one via these object Ids
                        ObjectIdCollection idsToClone = new ObjectIdCollection();
                        int viewportCount = 0;


                        // Every entity of the source layout is cloned except, when a target layout
                        // is named, viewports with a non-zero LensLength.
                        foreach (ObjectId id in extbtr)
                        {
                            DBObject obj = exttr.GetObject(id, OpenMode.ForRead);
                            if ((obj.GetRXClass().DxfName == "VIEWPORT"))
                            {
                                Viewport vp = obj as Viewport;
                                viewportCount++;
                                if (vp.LensLength != 0 && targetLayout.Length > 0)
                                {
                                    continue;
                                }
                            }
                            idsToClone.Add(id);
                        }


                        // Started while mergeDwgFiles' transaction on the same database is open,
                        // so it runs nested inside that one.
                        Transaction acTr = acCurDb.TransactionManager.StartTransaction();


                        using (acTr)
                        {

                            // layouts are DBDictionary records, so we start our transaction from there
                            DBDictionary acLayoutDict = (DBDictionary)exttr.GetObject(acCurDb.LayoutDictionaryId, OpenMode.ForRead);

                            // get the Block Table, we need this to add a new layout tab
                            BlockTable acBlkTbl = (BlockTable)acTr.GetObject(acCurDb.BlockTableId, OpenMode.ForWrite);


                            // get the existing paperspace record
                            BlockTableRecord acBlkTblRec;
                            // check to see if the layout exists already
                            Layout newLayout;

                            bool bLayoutIsNew;

                            // An existing targetLayout is reused and opened for write; its own
                            // page setup is kept rather than copied from the source.
                            if (acLayoutDict.Contains(targetLayout))
                            {
                                newLayout = (Layout)acLayoutDict.GetAt(targetLayout)
                                                .GetObject(OpenMode.ForWrite);

                                acBlkTblRec = (BlockTableRecord)acTr.GetObject(newLayout.BlockTableRecordId,
                                                                    OpenMode.ForWrite);


                                bLayoutIsNew = false;
                            }
                            else
                            {

                                // create a new BlockTableRecord (Paperspace)
                                acBlkTblRec = new BlockTableRecord();
                                // The new paper-space block is named from the target drawing's
                                // layout count minus one.
                                int layouts = acLayoutDict.Count - 1;
                                // E.g. a target whose layout dictionary holds Model, Layout1 and
                                // Layout2 has three entries, giving *Paper_Space2.
                                acBlkTblRec.Name = "*Paper_Space" + layouts;
                                acBlkTbl.Add(acBlkTblRec);
                                acTr.AddNewlyCreatedDBObject(acBlkTblRec, true);

                                //make it so that our changes to data are stored
                                DBDictionary ext_curLayoutDict = (DBDictionary)acTr.GetObject(acCurDb.LayoutDictionaryId, OpenMode.ForWrite);


                                // create a new Layout
                                newLayout = new Layout();
                                // The new layout takes targetLayout, or without one the source layout's name.
                                newLayout.LayoutName = targetLayout.Length > 0 ? targetLayout : layoutName;
                                // AddToLayoutDictionary links the layout to the new paper-space
                                // record and enters it in acCurDb's layout dictionary.
                                newLayout.AddToLayoutDictionary(acCurDb, acBlkTblRec.ObjectId);
                                acTr.AddNewlyCreatedDBObject(newLayout, true);

                                bLayoutIsNew = true;
                            }

                            // write new object ids to targeted layout space
                            IdMapping acIdMap = new IdMapping();
                            using (acBlkTblRec)
                            {



                                Matrix3d mat = Matrix3d.Scaling(scaleFactor, new Point3d(0, 0, 0));


                                // Clone the Entry Objects from the outside dwg file
                                extdb.WblockCloneObjects(idsToClone, acBlkTblRec.ObjectId, acIdMap, DuplicateRecordCloning.Ignore, false);


                                //scale:
                                int viewportsScaled = 0;
                                // Viewports and other entities get the same scaling about the
                                // origin, e.g. scaleFactor 0.5 halves each point's distance from
                                // (0, 0, 0); viewportsScaled only counts the viewports.
                                foreach (ObjectId objtIdFirstNew in idsToClone)
                                {
                                    ObjectId objtIdNew = new ObjectId();
                                    if (!acIdMap.Contains(objtIdFirstNew))
                                        continue;
                                    objtIdNew = acIdMap[objtIdFirstNew].Value;

                                    Entity objt = (Entity)acTr.GetObject(objtIdNew, OpenMode.ForWrite);
                                    Autodesk.AutoCAD.Runtime.RXClass oRxClass = objt.GetRXClass();
                                    string dxfName = oRxClass.DxfName;
                                    if (dxfName.CompareTo("VIEWPORT") == 0)
                                    {
                                        Viewport vpt = (Viewport)objt;
                                        vpt.TransformBy(mat);
                                        viewportsScaled++;
                                    }
                                    else
                                    {
                                        objt.TransformBy(mat);
                                    }
                                }

                                // copy page setup and internal print settings over from source dwg
                                // new dwgs created this way don't have the correct 
                                // page setup otherwise
                                using (newLayout)
                                {
                                    // Only a new layout takes the source layout's page setup via
                                    // CopyFrom; an existing target layout keeps its own.
                                    if (bLayoutIsNew) newLayout.CopyFrom(extLayout);

                                    // copy plotsettings over
                                    DBDictionary ext_curLayoutDict = (DBDictionary)acTr.GetObject(acCurDb.PlotSettingsDictionaryId, OpenMode.ForRead);

                                    // A named page setup missing from the target is created there
                                    // and filled from the source's setup of the same name, so the
                                    // layout's PlotSettingsName refers to an entry that exists.
                                    if (newLayout.PlotSettingsName != "")
                                    {
                                        if (!ext_curLayoutDict.Contains(newLayout.PlotSettingsName))
                                        {
                                            ext_curLayoutDict.UpgradeOpen();
                                            using (PlotSettings plotSet = new PlotSettings(newLayout.ModelType))
                                            {
                                                plotSet.PlotSettingsName = newLayout.PlotSettingsName;
                                                plotSet.AddToPlotSettingsDictionary(acCurDb);
                                                acTr.AddNewlyCreatedDBObject(plotSet, true);

                                                DBDictionary ext_extLayoutDict = (DBDictionary)exttr.GetObject(extdb.PlotSettingsDictionaryId, OpenMode.ForRead);

                                                PlotSettings orgPlotSet = (PlotSettings)ext_extLayoutDict.GetAt(newLayout.PlotSettingsName)
                                                              .GetObject(OpenMode.ForRead);
                                                plotSet.CopyFrom(orgPlotSet);
                                            }
                                        }
                                    }
                                }
                            }

                            // Commit keeps the new layout, the cloned entities and any added plot
                            // settings.
                            acTr.Commit();
                        }

                    }
                    else
                    {
                        // The source lacks layoutName, so nothing is copied and the caller gets
                        // false.
                        bReturn = false;

                    }


                    // layout import is complete
                    exttr.Abort();
                }
            }

            return bReturn;
        }




        /// <summary>
        /// Fits the view of a model-space viewport record to the drawing's extents, keeping its
        /// aspect ratio, and turns off the UCS icon. The record must be open for write; nothing
        /// changes when the extents cannot be formed.
        /// </summary>
        public static void SetViewportToExtents( Database db, ref ViewportTableRecord vtr)
        {
            // Update the extents
            db.UpdateExt(true);
            // Aspect is width over height of the current view, e.g. 2 for a view 200 wide and 100
            // high; the new view keeps this ratio.
            double aspect = vtr.Width / vtr.Height;

            // Get the WCS-to-DCS matrix
            Matrix3d WCSToDCS = Matrix3d.PlaneToWorld(vtr.ViewDirection);
            // PlaneToWorld, the move to the target and the twist rotation together map DCS to WCS;
            // the inverse below turns that into the WCS-to-DCS mapping the extents need.
            WCSToDCS = Matrix3d.Displacement(vtr.Target - Point3d.Origin) * WCSToDCS;
            WCSToDCS = Matrix3d.Rotation(-vtr.ViewTwist, vtr.ViewDirection, vtr.Target) * WCSToDCS;
            WCSToDCS = WCSToDCS.Inverse();
            Extents3d ext3D;
            try
            {
                 // Extmin and Extmax come from UpdateExt above; if building the extents throws,
                 // the record is left unchanged.
                 ext3D = new Extents3d(db.Extmin, db.Extmax);
            }
            catch 
            {
                return;
            }

            // The extents are taken into display coordinates, so the sizes below are measured in
            // the view plane.
            ext3D.TransformBy(WCSToDCS);

            double xDim = ext3D.MaxPoint.X - ext3D.MinPoint.X;
            double yDim = ext3D.MaxPoint.Y - ext3D.MinPoint.Y;
            Point2d cen = new Point2d((ext3D.MaxPoint.X + ext3D.MinPoint.X) * 0.5, (ext3D.MaxPoint.Y + ext3D.MinPoint.Y) * 0.5);

            // Adjust the height so the width fits
            if (xDim > yDim * aspect) yDim = xDim / aspect;

            // Set the view properties
            vtr.Height = yDim;
            // If the extents are relatively wider than the view, the height grows to fit the
            // width: aspect 2 and extents 100 by 30 give height 50 and width 100, while extents 40
            // by 30 keep height 30 and give width 60.
            vtr.Width = yDim * aspect;
            vtr.CenterPoint = cen;
            vtr.IconEnabled = false;
        }
        /// <summary>
        /// Lists the path of each external reference inserted in the model space of dwgPath, one
        /// entry per block reference, so an xref placed twice appears twice. Returns false when the
        /// file is missing or unreadable, or when no xref reference is found.
        /// </summary>
        public static bool getXrefsListFromDwg(string dwgPath, out List<string> xRefsList)
        {
            bool bReturn = false;
            xRefsList = new List<string>();


            if (!File.Exists(dwgPath))
            {
                return false;
            }



            Database ext_curDb = null;

            using (ext_curDb = new Database(false, true))
            {

                try
                {
                    ext_curDb.ReadDwgFile(dwgPath, FileOpenMode.OpenTryForReadShare, true, "");
                }
                catch
                {
                    return false;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = ext_curDb;//need to do this to enable AutoCAD managable code to get post the .NET API probs

                using (Transaction ext_curTrans = ext_curDb.TransactionManager.StartTransaction())
                {

                    // Open BlockTable
                    BlockTable ext_curBlkTbl = (BlockTable)ext_curTrans.GetObject(ext_curDb.BlockTableId, OpenMode.ForRead);

                    // Open BlockTableRecord for ModelSpace
                    BlockTableRecord ext_curBlkTblRec = (BlockTableRecord)ext_curTrans.GetObject(ext_curBlkTbl[BlockTableRecord.ModelSpace],
                                               OpenMode.ForRead);


                    foreach (ObjectId id in ext_curBlkTblRec)
                    {
                        BlockReference bRef = ext_curTrans.GetObject(id, OpenMode.ForRead) as BlockReference;
                        if (bRef == null) continue;

                        ObjectId attId = bRef.BlockTableRecord;

                        BlockTableRecord bTableRec = ext_curTrans.GetObject(attId, OpenMode.ForRead) as BlockTableRecord;

                        // Only references whose definition comes from an external reference count;
                        // PathName is the path stored in that definition.
                        if (bTableRec.IsFromExternalReference)
                        {
                            string strPath = bTableRec.PathName;
                            xRefsList.Add(strPath);
                        }

                    }
                }
            }

            bReturn = (xRefsList.Count > 0);

            ext_curDb.Dispose();


            return bReturn;
        }
        /// <summary>
        /// Maps every layer name in dwgname to its description. Returns false only when the file is
        /// missing or cannot be read; the dictionary is always a new one.
        /// </summary>
        public static bool getLayersList(string dwgname, out Dictionary<string, string> layers)
        {
            layers = new Dictionary<string, string>();

            bool bReturn = false;

            if (!File.Exists(dwgname)) return bReturn;

            using (Database curDb = new Database(false, true))
            {

                try
                {
                    curDb.ReadDwgFile(dwgname, FileOpenMode.OpenTryForReadShare, true, "");
                }
                catch
                {
                    return false;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = curDb;//need to do this to enable AutoCAD managable code to get post the .NET API probs
                using (Transaction curTrans = curDb.TransactionManager.StartTransaction())
                {

                    LayerTable acLayTbl = curTrans.GetObject(curDb.LayerTableId, OpenMode.ForRead) as LayerTable;


                    // Step through each layer in the table
                    SymbolTableEnumerator ltEnum = acLayTbl.GetEnumerator();
                    while (ltEnum.MoveNext())
                    {
                        LayerTableRecord acLyrTblRec = (LayerTableRecord)curTrans.GetObject(ltEnum.Current, OpenMode.ForRead);

                        // Layer names are unique within a layer table, so Add meets no duplicate
                        // key.
                        layers.Add(acLyrTblRec.Name, acLyrTblRec.Description);
                    }
                }

            }
            return true;
        }


/// <summary>
/// Appends the name of every paper-space layout of dwgPath to layoutsList, skipping the entry named
/// exactly Model. The list is not cleared first, so a true result also counts entries the caller
/// put there before; an unreadable file gives false.
/// </summary>
public static bool getLayoutsListFromDwg(string dwgPath, ref List<string> layoutsList)
{
    bool bReturn = false;

    
    Database ext_curDb = null;

    using (ext_curDb = new Database(false, true))
    {

        try
        {
            ext_curDb.ReadDwgFile(dwgPath, FileOpenMode.OpenTryForReadShare, true, "");
        }
        catch
        {
            return false;
        }

        Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = ext_curDb;//need to do this to enable AutoCAD managable code to get post the .NET API probs


        using (Transaction ext_curTrans = ext_curDb.TransactionManager.StartTransaction())
        {
            // open layout dictionary for read
            DBDictionary laydict =
              (DBDictionary)ext_curTrans.GetObject(ext_curDb.LayoutDictionaryId,
                                                    OpenMode.ForRead,
                                                false);

            // step through the dictionary
            foreach (DBDictionaryEntry item in laydict)
            {
                // item.Key gives the name
                // item.Value gives the objectid
                // we open up the layout
                ObjectId layid = item.Value;
                Layout lay = (Layout)ext_curTrans.GetObject(layid, OpenMode.ForRead);

                // fetch the tab name
                string s = lay.LayoutName;

                //ignore the "Model" Layout Name
                if (s.CompareTo("Model")==0)
                {
                    // The comparison is exact and case-sensitive.
                    continue;
                }

                //add it to our list
                layoutsList.Add(s);
            }
        }
    }
    bReturn = layoutsList.Count() > 0;
    return bReturn;


}

        /// <summary>
        /// Lists the layouts of the configured template drawing, resolved as given or else under
        /// Block_DWGS as in getBlockListFromTemplate; false when neither path exists or no layout
        /// is found.
        /// </summary>
        public static bool getLayoutsListFromTemplate(out List<string> layoutsList)
        {
            bool bReturn = false;
            var curSetting = ReviToDWG_App.configManager.GetCurSetting();
            
            layoutsList = new List<string>();
            string pathFile = curSetting.getPathTemplateDrawing();
            if (!File.Exists(pathFile))
            {
                string attemptRelative = ReviToDWG_App.getBaseDir() + "\\Block_DWGS\\" + pathFile;
                if (!File.Exists(attemptRelative)) return bReturn;

                pathFile = attemptRelative;
            }

            // The list is new here, so getLayoutsListFromDwg's result reflects only the template's
            // layouts.
            bReturn = getLayoutsListFromDwg(pathFile, ref layoutsList);
      
            return bReturn;
        }


    }
}
