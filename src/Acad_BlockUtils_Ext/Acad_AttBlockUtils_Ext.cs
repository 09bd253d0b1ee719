/*
 * Finds or creates a block definition whose name is a prefix followed by a three-digit number and
 * which holds a given set of attribute tags on a given layer. The single method first scans the
 * block table inside the caller's transaction and returns the first numbered block whose attribute
 * definitions on that layer match the requested tags. If none matches, it takes the first unused
 * numbered name, adds a new block record, creates the layer if needed, and stacks one attribute
 * definition per tag in it.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;


namespace Acad_BlockUtils_Ext {
    public static class Acad_AttBlockUtils_Ext {
        /// <summary>
        /// ---------------------------------------------------------------------
        /// findBlockBlockWithAtts - returns the ObjectID of the block containing a the requested
        /// attribute definition (tag).
        /// 
        /// If no such block exists, a new numbered block is created containg the tag(s).
        /// ---------------------------------------------------------------------
        /// </summary>
        public static ObjectId findBlockBlockWithAtts(Transaction trans, Database db,
            string prefix, List<string> attributes, string layer) {
            // The prefix is uppercased so block names can be matched against it without regard to
            // case.
            string base_name = prefix.ToUpper();
            int prefixLength = base_name.Length;
            ObjectId returnId = ObjectId.Null;


            BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            if (bt == null)
                return returnId;

            foreach (ObjectId id in bt) {
                BlockTableRecord btr = trans.GetObject(id, OpenMode.ForRead) as BlockTableRecord;
                if (btr == null)
                    return returnId;

                // Names shorter than the prefix are skipped before the Substring call below, which
                // would otherwise throw.
                if (btr.Name.Length < prefixLength) continue;

                string maybePrefix = btr.Name.Substring(0, prefixLength).ToUpper();

                if (maybePrefix.CompareTo(base_name) == 0) {
                    string btrName = btr.Name;
                    // Only names of exactly the prefix plus three characters qualify: with prefix
                    // "TAG", "TAG007" passes but "TAG07" and "TAG0007" do not.
                    if (btrName.Length != prefix.Length + 3) continue;

                    string suffix = btrName.Substring(prefix.Length);

                    bool isNumber = true;

                    // The three-character suffix must be all digits, so "TAG0A1" is rejected.
                    foreach (char c in suffix) {
                        if (!Char.IsDigit(c)) {
                            isNumber = false;
                            break;
                        }
                    }

                    if (!isNumber) continue;

                    List<string> foundAttributes = new List<string>();

                    foreach (ObjectId id2 in btr) {
                        AttributeDefinition ad = trans.GetObject(id2,
                            OpenMode.ForRead) as AttributeDefinition;

                        if (ad != null) {
                            // Only attribute definitions on the requested layer count, compared
                            // without regard to case; definitions on other layers are ignored.
                            if (ad.Layer.ToUpper().CompareTo(layer.ToUpper()) == 0)
                                foundAttributes.Add(ad.Tag);
                        }
                    }

                    // A match needs the same number of tags, and every requested tag present; tag
                    // comparison here is case-sensitive.
                    if (foundAttributes.Count == attributes.Count) {
                        bool same = true;

                        foreach (string att in attributes) {
                            if (!foundAttributes.Contains(att)) {
                                same = false;
                                break;
                            }
                        }

                        if (same) {
                            returnId = id;
                            return returnId;
                        }
                   }
                }
            }



            int nameIndex = 0;
            string newName = "";

            // Candidate names run from 001 to 999 because the "00#" format pads to three digits,
            // e.g. 7 gives "TAG007" and 42 gives "TAG042"; the first name not already in the table
            // is used.
            while (nameIndex < 999) {
                nameIndex++;
                string candidateName = prefix + nameIndex.ToString("00#");

                if (!bt.Has(candidateName)) {
                    newName = candidateName;
                    break;
                }
            }


            // If all 999 names are taken, no block is created and ObjectId.Null is returned.
            if (newName.Length == 0) return returnId;

            // The block table was opened for read during the search and must be upgraded before a
            // record can be added.
            bt.UpgradeOpen();

            BlockTableRecord rec = new BlockTableRecord();
            rec.Name = newName;
            returnId = bt.Add(rec);
            trans.AddNewlyCreatedDBObject(rec, true);

            //  We need to create and use a new layer in the block...

            LayerTable lt = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

            if (!lt.Has(layer)) {
                // A missing layer is made by cloning layer "0", so it starts with that layer's
                // properties, then renaming the copy.
                LayerTableRecord ltr = trans.GetObject(lt["0"],
                    OpenMode.ForRead) as LayerTableRecord;

                LayerTableRecord ltr2 = (LayerTableRecord)ltr.Clone();
                ltr2.Name = layer;

                lt.UpgradeOpen();

                lt.Add(ltr2);
                trans.AddNewlyCreatedDBObject(ltr2, true);
            }

            // We need to add the attribute definitions to the new block...


            Point3d pos = new Point3d(0.0, 0.0, 0.0);
            // Each definition sits 0.0135 units below the previous one, so the third tag lands at
            // y = -0.027.
            Vector3d delta = new Vector3d(0.0, -0.0135, 0.0);

            foreach (string att in attributes) {
                AttributeDefinition ad = new AttributeDefinition();

                ad.SetDatabaseDefaults();
                ad.Tag = att;
                ad.Prompt = att;
                ad.Layer = layer;
                ad.Position = pos;
                

                rec.AppendEntity(ad);
                trans.AddNewlyCreatedDBObject(ad, true);

                pos += delta;
            }

           

            // Returns the id of the newly added block record, which holds one definition per
            // requested tag.
            return returnId;
        }
    }
}
