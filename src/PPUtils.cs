using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using System.Windows.Forms;
using System.Reflection;

using BlockTable = Autodesk.AutoCAD.DatabaseServices.BlockTable;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;
using Material = Autodesk.Revit.DB.Material;

//-------------------------------------------------------------------------  
namespace RevitToDWG
{
	//----------------------------------------------
	//---------  PPUtils utility class  ------------
	//----------------------------------------------
	public static class PPUtils
	{
		// Returns a list of export configuration defined in the current document.
		//
		public static List<string> getExportConfigurations()
		{
			// Returns the names of every DWG export setup stored in the active document, in
			// collector order, or an empty list when there are none.
			List<string> configNames = new List<string>();

			UIDocument uiDoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
			Document doc = uiDoc.Document;

			// Get all dwg export settins in the model.

			FilteredElementCollector newCol = new FilteredElementCollector(doc);
			newCol.OfClass(typeof(ExportDWGSettings));

			int count = newCol.Count();
			if (count > 0)
			{
				FilteredElementIterator iter = newCol.GetElementIterator();
				while (iter.MoveNext())
				{
					ExportDWGSettings settings = iter.Current as ExportDWGSettings;
					configNames.Add(settings.Name);
				}
			}

			return configNames;
		}

		//----------------------------------------------------------
		// Copy all attributes of AutoCAD dbText object and returns an
		// attribute reference for blocks.
		//
		public static AttributeReference getAttribFromDbText(DBText mtext)
		{
			AttributeReference mAttribute = new AttributeReference();

			// Build a new attribue.

			mAttribute.TextStyleId = mtext.TextStyleId;
			mAttribute.TextString = mtext.TextString;
			mAttribute.Position = mtext.Position;
			mAttribute.Height = mtext.Height;
			mAttribute.HorizontalMode = mtext.HorizontalMode;
			mAttribute.IsMirroredInX = mtext.IsMirroredInX;
			mAttribute.IsMirroredInY = mtext.IsMirroredInY;
			mAttribute.Justify = mtext.Justify;
			mAttribute.Normal = mtext.Normal;
			mAttribute.Oblique = mtext.Oblique;
			mAttribute.Rotation = mtext.Rotation;
			mAttribute.Thickness = mtext.Thickness;
			mAttribute.WidthFactor = mtext.WidthFactor;

			mAttribute.VerticalMode = mtext.VerticalMode;
			// An alignment point at the origin is treated as unset, so the attribute keeps the
			// Position of the text instead.
			if (mtext.AlignmentPoint.DistanceTo(new Point3d(0,0,0)) > 0.0)
				mAttribute.AlignmentPoint = mtext.AlignmentPoint;

			return mAttribute;
		}
		//----------------------------------------------------------

		// Returns a dictionary of parameters for a given element.
		public static Dictionary<string, ParameterInfo> getParametersDict(Element taggedElement
				, Document rvDoc
				, bool bFilterForAnnotation
				, bool bConvertLengthValues
				, double factorFeetConversion
				, int precision)
		{
			ParameterSet parameterSetAll = new ParameterSet();
			ParameterSet parametersForType = new ParameterSet();
			ParameterSet parameterSet;
			ParameterSet mParameters = new ParameterSet();
			ParameterInfo parInfo;
			Dictionary<string, ParameterInfo> parValues = new Dictionary<string, ParameterInfo>();

			// Keys are "I:" plus the name for instance values and "T:" plus the name for type
			// values. On a duplicate name the first value kept wins. Values whose string is empty
			// are dropped.
			parameterSet = taggedElement.Parameters;
			foreach (Parameter par in parameterSet)
			{
				if (bFilterForAnnotation)
				{
					// Annotation Parameter can either be a builtin
					// or shared parameters. Project parameters will be rejected.
					InternalDefinition definition = (InternalDefinition)par.Definition;
					BuiltInParameter builtInParameter = definition.BuiltInParameter;
					// A built-in id of -1 marks a parameter that is not built in.
					if ((builtInParameter == BuiltInParameter.INVALID) && (!par.IsShared))
						continue;
				}
				parameterSetAll.Insert(par);
			}

			// Get type parameters.

			// Without a type parameter the type set stays empty.
			parameterSet = new ParameterSet();
			Parameter mPar = taggedElement.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);
			if ((mPar != null) && (mPar.HasValue) && (mPar.StorageType == StorageType.ElementId))
			{
				// When the type id resolves to nothing, the type set is emptied so that no
				// parameter is read as a type parameter.
				Element mEl = rvDoc.GetElement(mPar.AsElementId());
				if (mEl != null)
				{
					parameterSet = mEl.Parameters;
				}
				else
				{
					parameterSet = new ParameterSet();
				}
			}

			foreach (Parameter par in parameterSet)
			{
				if (bFilterForAnnotation)
				{
					// Annotation Parameter can either be a builtin
					// or shared parameters. Project parameters will be rejected.
					InternalDefinition definition = (InternalDefinition)par.Definition;
					BuiltInParameter builtInParameter = definition.BuiltInParameter;
					if ((builtInParameter == BuiltInParameter.INVALID) && (!par.IsShared))
						continue;
				}
				parametersForType.Insert(par);
			}

			// Get builtin parameters.

			LabUtils.AddBuiltinParametersInst(taggedElement, ref mParameters);
			// Built-in instance parameters go after the filtered ones, so a filtered value under
			// the same name takes the "I:" key first.
			foreach (Parameter par in mParameters)
			{
				parameterSetAll.Insert(par);
			}

			foreach (Parameter par in parameterSetAll)
			{
				if (!par.HasValue)
					continue;


				parInfo = getParameterValueString(par
						, bConvertLengthValues
						, factorFeetConversion
						, precision);
				if (parInfo == null)
					continue;

				// Zero lengths reach here as empty strings (see the "#" format below) and are
				// skipped like missing values.
				if (parInfo.stringVal.Length == 0)
					continue;

				string skey = "I:" + par.Definition.Name;
				if (!parValues.ContainsKey(skey))
					parValues.Add(skey, parInfo);
				else
					continue;
			}
			foreach (Parameter par in parametersForType)
			{
				if (!par.HasValue)
					continue;


				parInfo = getParameterValueString(par
						, bConvertLengthValues
						, factorFeetConversion
						, precision);
				if (parInfo == null)
					continue;

				if (parInfo.stringVal.Length == 0)
					continue;

				string skey = "T:" + par.Definition.Name;
				if (!parValues.ContainsKey(skey))
					parValues.Add(skey, parInfo);
				else
					continue;
			}
			return parValues;
		}
		//----------------------------------------------------------

		// Returns the string of a parameter value.
		//
		// Input parameters
		//	par						Revit parameter for which we want to get the value.
		//	bConvertLengthValues	If true, length will be converted, based on the Revit model's unit system.
		//	factorFeetConversion	Dynamic dimensions (length) in Feet.
		//	precision				Decimal precision to be kept when converting numbers to string.
		//
		// Returns parInfo, the structure containing the parameter information.

		private static ParameterInfo getParameterValueString(Parameter par
				, bool bConvertLengthValues
				, double factorFeetConversion, int precision)
		{
			string mvalue = null;
			string mformat;
			ParameterInfo parInfo = new ParameterInfo();

			parInfo.storageType = par.StorageType;

			if (par.StorageType == StorageType.String)
			{
				mvalue = par.AsString();
				parInfo.storageType = StorageType.String;
				parInfo.stringVal = mvalue;
				parInfo.dblVal = 0;
				parInfo.parameterType = ParameterType.Text;
			}
			else if ((bConvertLengthValues)
					&& (par.Definition.UnitType == UnitType.UT_Length))
			{
				double mval = par.AsDouble();

				// Each "#" is an optional digit, so trailing zeros are dropped and a zero value
				// formats as an empty string. Example: precision 2 gives "####.##"; 3.5 ft with
				// factor 304.8 gives "1066.8". The current culture picks the decimal separator.
				mformat = "####";
				if (precision > 0)
				{
					mformat += ".";
					for (int i = 0; i < precision; i++)
						mformat += "#";
				}

				mvalue = (mval * factorFeetConversion).ToString(mformat);
				parInfo.storageType = par.StorageType;
				parInfo.stringVal = mvalue;
				// dblVal keeps the raw internal value, not the converted one.
				parInfo.dblVal = par.AsDouble();
				parInfo.parameterType = par.Definition.ParameterType;
			}
			else
			{
				try
				{
					// Any exception from the value formatting is caught and handled as an empty
					// value.
					mvalue = par.AsValueString();
				}
				catch
				{
					mvalue = "";
				}

				parInfo.storageType = par.StorageType;
				if (mvalue == null)
				{
					if (par.StorageType == StorageType.Integer)
					{
						parInfo.dblVal = 0;
						parInfo.stringVal = Convert.ToString(par.AsInteger());
						if (parInfo.stringVal == null)
							parInfo.stringVal = "";
					}
				}
				else
				{
					parInfo.stringVal = mvalue;
					if (par.StorageType == StorageType.Double)
						parInfo.dblVal = par.AsDouble();
					else
						parInfo.dblVal = 0;
				}
				parInfo.parameterType = par.Definition.ParameterType;
			}
			// A null value from a non-integer parameter ends here as "", which callers treat as
			// "no value".
			if (parInfo.stringVal == null)
				parInfo.stringVal = "";
			return parInfo;
		}
		//----------------------------------------------------------

		// Test equality of two doubles (advisable for small values).
		public static bool FLEQ(double x, double y)
		{
			// Absolute tolerance of 1e-4, so it is only meaningful for values of similar scale.
			return Math.Abs(x - y) < 0.0001;
		}
		//----------------------------------------------------------

		// Reduce an angle modulo 2π.
		public static double normalizeAngle(double angle)
		{
			// The C# % keeps the sign of the dividend, so the result lies in (-2π, 2π). Example:
			// -π/2 stays -π/2 and 5π becomes π.
			return angle%(2*Math.PI);
		}
		//----------------------------------------------------------

		//------------  BLOCK INSERTION  ---------------
		//
		// This function clones the source block table record to the destination one.
		//
		public static ObjectId insertBlockIntoDwg(string path
						, string blockName
						, bool bInTemplate
						, ref BlockTable bt
						, ref Database db)
		{
			// ObjectId.Null is returned on every failure, after the user has been shown a message.
			ObjectId blockId = ObjectId.Null;

			// Creates your database of block definition

			using(Database blockDb = new Database(false, true))
			{
				using (Transaction tr = blockDb.TransactionManager.StartTransaction())
				{
					// Loads drawing into the temporary blockDb

					bool bSuccess = true;
					try
					{
						blockDb.ReadDwgFile(
								path
								, FileOpenMode.OpenTryForReadShare
								, false
								, ""
						);
					}
					catch
					{
						bSuccess = false;
					}
					if (!bSuccess)
					{
						Utils.MsgFormatString(
								"ERR_READ_BLOCK"
								, blockName
						);
						return blockId;
					}

					if (bInTemplate)
					{
						// Template mode copies only the named block record from the file into bt.
						// DuplicateRecordCloning.Replace overwrites a definition of the same name
						// that already exists.
						IdMapping mapping = new IdMapping();
						ObjectId blockTableId = blockDb.BlockTableId;
						BlockTable bt0 = tr.GetObject(blockTableId, OpenMode.ForRead) as BlockTable;
						ObjectIdCollection AcObjIdColl = new ObjectIdCollection();
						if (bt0.Has(blockName))
						{
							AcObjIdColl.Add(bt0[blockName]);
							try
							{
								blockDb.WblockCloneObjects(
										AcObjIdColl
										, bt.Id
										, mapping
										, DuplicateRecordCloning.Replace
										, false
								);
							}
							catch
							{
								bSuccess = false;
							}
						}
						else
						{
							// A file without a block of that name counts as a failure.
							bSuccess = false;
						}
						if (bSuccess)
							blockId = bt[blockName];
					}
					else
					{
						try
						{
							// Without a template, the whole drawing becomes a block definition
							// named blockName in db.
							blockId = db.Insert(
									blockName
									, blockDb
									, false
							);
						}
						catch
						{
							bSuccess = false;
						}
					}

					if (!bSuccess)
					{
						Utils.MsgFormatString(
								"ERR_INSERT_BLOCK"
								, blockName
						);
						return blockId;
					}

				}
			}

			return blockId;
		}
		//----------------------------------
		// Compare 2 parameters with a "contain" relationship,
		//   and then determines which one is to set to the attribute.
		//   Then attribute attName will be linked to either parameter par1 or par2.
		//   Example: parameter "par1" is assigned to attribute "attName" (var par1=new parAttStruct("DOOR_SIZE","ring","I:Length","attName"),
		//   if parameter "par2" (I:Height) is contained in parameter par1. Knowing that parameters are followed by an index (delimeter "!"), 
		// 		par1 could be equal to: DOOR_SIZE!2 (Munich) or DOOR_SIZE!4 (Paris) or DOOR_SIZE!6(Madrid). 
		//  In this case par2=I:Height.
		//
		public static void getAttributeAssignments(
				// Dictionary of parameters, read from Revit.
				Dictionary<string, ParameterInfo> parValues
				// When true, we will use the current, in place of the assignment table.
				, bool bAutoCurr
				// The dictionary of assignment.
				, Dictionary<string, parAttStruct> parAssignment
				// The list of attributes.
				, ref List<AttributeReference> attsList
				// The list of attributes not assigned from the dictionary.
				// Could on top of the list built by the link function.
				,out List<int> attsUnassigned
		)
		{
			int countUnassignedAttributes = 0;
			int attIndex = 0;
			List<int> attsUnassignedIndex = new List<int>();
			string attName = "";
			attsUnassigned = new List<int>();
			bool bFound = false;

			// First pass: an attribute matches when its text equals a parameter value exactly.
			// Without bAutoCurr, the match also needs an entry in parAssignment. With bAutoCurr,
			// the parameter name itself becomes the tag.
			foreach (AttributeReference att in attsList)
			{
				String skey = "";
				attName = "";
				String textString = att.TextString;
				bFound = false;

				// Optimized version.

				foreach (KeyValuePair<string, ParameterInfo> pair in parValues)
				{
					ParameterInfo parInfo = pair.Value;
					if (textString.CompareTo(parInfo.stringVal) == 0)
					{
						skey = pair.Key;
						if (!bAutoCurr)
						{
							if (parAssignment.ContainsKey(skey))
							{
								attName = parAssignment[skey].attName;
								bFound = true;
								break;
							}
						}
						else
						{
							attName = skey.Substring(2); // skey without the T: or I:
							bFound = true;
							break;
						}
					}
				}

				if (!bFound)
				{
					// A value that matched but has no assignment still gets the parameter name as
					// its tag, and it is listed in attsUnassigned. Only attributes that matched no
					// value at all go on to the "contain" pass.
					if (skey.Length == 0)
					{
						attsUnassignedIndex.Add(attIndex);
						countUnassignedAttributes++;
					}
					else
					{
						attName = skey.Substring(2); // skey without the T: or I:
						attsUnassigned.Add(attIndex);
					}
				}

				attIndex++;

				// The new value of the attribute.

				att.Tag = attName;
			}

			// When every text matched some value, the tags are final and attributes without an
			// assignment stay in attsUnassigned.
			if (countUnassignedAttributes == 0)
				return;

			if (!bAutoCurr)
			{
				// If some attribute hasn't been assigned, try assigning with
				// the "contain" relationship. Search all assignment with a "!" condition.

				int mindex = 0;
				foreach (KeyValuePair<string, parAttStruct> pair in parAssignment)
				{
					String key1 = pair.Key;

					// Only assignment keys containing "!" take part in the "contain" relationship.
					if (!key1.Contains('!'))
						continue;

					parAttStruct mpar1 = pair.Value;

					// Test this parameter assignment if :
					//	- We did find a block attributes which name is attName,
					//  - Both parameter are existing,
					//  - The containing param is not yet assigned to another attribute

					String par1 = mpar1.par1;
					String par2 = mpar1.par2;
					String del = mpar1.del;
					String nattName = mpar1.attName;
					if ((parValues.ContainsKey(par1))
							&& (parValues.ContainsKey(par2)))
					{
						String val1 = parValues[par1].stringVal;
						String val2 = parValues[par2].stringVal;
						// Find the position of val1.

						bFound = false;
						attIndex = 0;
						foreach (AttributeReference att in attsList)
						{
							if (!attsUnassignedIndex.Contains(attIndex))
							{
								attIndex++;
								continue;
							}

							// We try to find this index in the text string.

							String textString = att.TextString;
							mindex = textString.IndexOf(val1);
							if (mindex == -1)
							{
								attIndex++;
								continue;
							}
							// The text must hold val1 and, from the end of val1 onward, val2. The
							// first unassigned attribute that satisfies this takes the tag
							// nattName.
							if (!(textString.Substring(mindex + val1.Length).Contains(val2)))
							{
								attIndex++;
								continue;
							}

							att.Tag = nattName;
							bFound = true;

							break;
						}

						if (bFound)
						{
							continue;
						}

					} // else, nothing to do we will do the next one.

				} // Next parameter in the list.
			}

			// If there are still missing parameters (UNKNOWNxx), the report
			// them.

			countUnassignedAttributes = 0;
			attIndex = 0;
			foreach (AttributeReference att in attsList)
			{
				// Attributes still without a tag get UNKNOWN0, UNKNOWN1, … in list order, so each
				// tag stays distinct.
				if (att.Tag.Length == 0)
				{
					if (!attsUnassigned.Contains(attIndex))
						attsUnassigned.Add(attIndex);

					att.Tag = "UNKNOWN" + countUnassignedAttributes.ToString();
					countUnassignedAttributes++;
				}
				attIndex++;
			}
		}
		//----------------------------------------------------------

		//----------------------------------------
		//    GET WALL MATERIAL FOR TAGS
		//----------------------------------------

		public static String getWallMaterial(
				// Revit document.
				UIDocument doc
				// Wall (in a floor plan).
				// Catch only one wall as a wall has only one Material.
				, Wall wall)
		{
			String wallMaterial = "";

			// We are not catching the right values for a curtain wall.
			// catch the corresponding material of the first wall
			// 

			int layerIndex = 0;

			WallType mWallType = wall.WallType;
			Material mMaterial = null;
			CompoundStructure cst = mWallType.GetCompoundStructure();
			// A wall type without a compound structure is read from its first material id. Only
			// basic walls get a value; other kinds return "".
			if (cst == null)
			{
				// This a face based wall, see if we can get a face material.
				//
				if (wall.WallType.Kind == WallKind.Basic)
				{
					ICollection<ElementId> materialIds = wall.GetMaterialIds(false);
					if (materialIds.Count == 0)
						return "";

					mMaterial = doc.Document.GetElement(
							materialIds.ElementAt<ElementId>(0)) as Material;
					if (mMaterial != null)
					{
						// The material class is returned, not the material name.
						wallMaterial = mMaterial.MaterialClass;
						return wallMaterial;
					}
					else
					{
						return "";
					}
				}
				else
				{
					return "";
				}

			}

			// With a single layer, layerIndex stays 0. With more, the choice is: the only
			// structure layer, else the widest structure layer, else the widest layer. Ties keep
			// the first layer because the comparisons are strict.
			if (cst.LayerCount > 1)
			{
				int layerFunctionStructureIndex = -1;
				int layerMaxWidthIndex = -1;
				int layerFunctionStructureMaxWidthIndex = -1;
				int layerFunctionStructureCount = 0;

				double maxWidth = -1;
				double maxFunctionStructureWidth = -1;

				foreach (CompoundStructureLayer layer in cst.GetLayers())
				{
					if (layer.Width > maxWidth)
					{
						layerMaxWidthIndex = layerIndex;
						maxWidth = layer.Width;
					}
					MaterialFunctionAssignment function = layer.Function;

					// Material is for Structure

					if (function == MaterialFunctionAssignment.Structure)
					{
						layerFunctionStructureCount++;
						layerFunctionStructureIndex = layerIndex;

						// We store the index of the structure layer with
						// the widest width.

						if (layer.Width > maxFunctionStructureWidth)
						{
							maxFunctionStructureWidth = layer.Width;

							// index of the widest material (used when there are 
							// 2 or more structural layers).

							layerFunctionStructureMaxWidthIndex = layerIndex;
						}
					}

					layerIndex++;
				}

				switch (layerFunctionStructureCount)
				{
					// No structure, return the widest layer.
					case 0:
						layerIndex = layerMaxWidthIndex;
						break;
					case 1:
						layerIndex = layerFunctionStructureIndex;
						break;
					default: // > 1
						layerIndex = layerFunctionStructureMaxWidthIndex;
						break;
				}
			}

			// take first layer.
			// Get material.
			CompoundStructureLayer layer0 = cst.GetLayers()[layerIndex];

			ElementId materialId = layer0.MaterialId;

			mMaterial = doc.Document.GetElement(materialId) as Material;
			if (mMaterial != null)
				wallMaterial = mMaterial.MaterialClass;
			else
				wallMaterial = "";

			return wallMaterial;
		}
		//----------------------------------------------------------
		public static void getWallLayerInfo(
				// Revit document.
				UIDocument doc
				// Wall type.
				, WallType wType
				// Layer info.
				, out LayersStruct layersStruct)
		{
			CompoundStructure cst = wType.GetCompoundStructure();
			if (cst == null)
			{
				// An empty structure has no layers, so callers get empty width and material lists.
				layersStruct = new LayersStruct(0);
				return;
			}

			// Prefill the LayerStruct structure.
			// I hope the layer order is good.

			layersStruct = new LayersStruct(cst.LayerCount);

			string matName;
			double width;
			Material mMaterial = null;

			foreach (CompoundStructureLayer layer in cst.GetLayers())
			{
				width = layer.Width;
				// Widths and material classes are added in GetLayers order, so both lists share
				// one index per layer. Widths stay in Revit internal units.
				layersStruct.layerWidth.Add(width);

				ElementId materialId = layer.MaterialId;
				mMaterial = doc.Document.GetElement(materialId) as Material;
				if (mMaterial != null)
					matName = mMaterial.MaterialClass;
				else
					matName = "";

				layersStruct.matNames.Add(matName);
			}

		}

		//----------------------------------------------------------
		//  getConversionFactor
		//     Returns conversion factors for UNITS_MM, UNITS_CM, UNITS_M, 
		//     UNITS_FEET_FRAC_INCHES, UNITS_FEET_decimal_INCHES, UNITS_FEET
		//----------------------------------------------------------

		public static double getConversionFactor(int iUnit, Document rvDoc)
		{
			// An unknown unit index returns 1.0.
			double factor = 1.0;

			switch (iUnit)
			{
				case 0: // MM

					if (rvDoc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
					{
						Units un = rvDoc.GetUnits();
						switch (un.GetFormatOptions(UnitType.UT_Length).DisplayUnits)
						{
							case DisplayUnitType.DUT_METERS:
								factor = 0.3048;
								break;
							case DisplayUnitType.DUT_CENTIMETERS:
								factor = 100.0 * 0.3048;
								break;
							case DisplayUnitType.DUT_MILLIMETERS:
								factor = 1000.0 * 0.3048;
								break;
						}
					}
					else
					{
						factor = 1.0;
					}

					break;

				case 1: // CM
					factor = 1.0 / 12.0;
					break;

				case 2: // M
					factor = 1.0;
					break;

				case 3: // Feet frac inches

					// Example: 10 ft × 304.8 gives 3048, and with the factor below, 10 ft gives
					// 304.8.
					factor = 1000.0 * 0.3048;
					break;

				case 4: // Feet dec inches

					factor = 100.0 * 0.3048;
					break;

				case 5: // Feet

					factor = 0.3048;
					break;
			}
			return factor;
		}
		//----------------------------------------------------------
		//  getLayerIndex
		//     Returns the index in a layerWidth list, corresponding to
		//     a reference line.
		//     Example:
		//     referenceLin  is the axis of the fire wall.
		//     pointsArray is a list of "corner" points.
		//
		//     This function will determine which of the layers in the layerWidth list
		//     corresponds to the reference line, 
		//
		// Source point2 is on the reference line which is on
		// layer (resp. 0, 1 or 2)
		//
		//   0       1            2
		//   |-------|------------|
		//			 |
		//           |---------------target point 
		//           |
		//           |
		//           |
		//

		public static int getLayerIndex(
				// Reference line.
				Line2d referenceLine
				// List of layer widths.
				, List<double> layersWidth
				// List of points.
				, List<Point2d> pointsArray)
		{
			int iIndex = -1; // no layer

			int layerCount = layersWidth.Count;
			int index;
			int count;
			int maxCount;

			double mDistance;
			double distanceAccumulator;

			// This vector contains, for each layer, the number of points
			// included in this layer.

			List<int> maxSizes = new List<int>();

			for (int i = 0; i < layerCount; i++)
				maxSizes.Add(0);

			// Forall points in the list, test if this point is in a 
			// layer range (some kind of projection on axis, the distance to
			// a layer starting point is used for determination).
			//
			//    start distance   end distance
			//|---|<------>|<------------>|---|
			//    |        |               
			//    start[i] X  target 
			//             -->  distance

			foreach (Point2d start in pointsArray)
			{
				// The distance is unsigned, so points on either side of the line count toward the
				// same layers.
				mDistance = referenceLine.GetDistanceTo(start);

				distanceAccumulator = 0;
				index = -1;
				for (int i = 0; i < layerCount; i++)
				{
					// A point within 0.001 of a boundary counts for the lower layer index.
					// Example: widths 0.1, 0.2 and 0.1 with distance 0.25 give layer 1. Points
					// beyond the total width are ignored.
					if (Math.Abs(mDistance - distanceAccumulator) < 0.001)
					{
						index = i;
						break;
					}
					if (Math.Abs(mDistance - (distanceAccumulator + layersWidth[i])) < 0.001)
					{
						index = i;
						break;
					}
					if ((distanceAccumulator < mDistance) && (mDistance < (distanceAccumulator + layersWidth[i])))
					{
						index = i;
						break;
					}
					distanceAccumulator += layersWidth[i];
				}
				if (index == -1)
					continue;
				maxSizes[index]++;
			}

			// Find the max size layer.

			maxCount = 0;
			for (int i = 0; i < layerCount; i++)
			{
				if (maxSizes[i] > maxCount)
					maxCount = maxSizes[i];
			}

			// Count the number of layers where (size==maxSize).

			count = 0;
			for (int i = 0; i < layerCount; i++)
			{
				if (maxSizes[i] == maxCount)
				{
					count++;
					iIndex = i;
				}
			}

			// Return the layer number (nLayer) if only one layer was found.

			if (count != 1)
				iIndex = -1;
			return iIndex;

		}

		//--------------------------------------------------------------------------
		//  getLayerList
		//     Returns the list of layers used by a given export configuration
		//     in the current document.
		//
		public static Boolean getLayerList(string configName, out List<string> layers)
		{
			DWGExportOptions dwgOptions;

			UIDocument uiDoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
			Document doc = uiDoc.Document;

			// Get a settings or create a new default one.

			dwgOptions = DWGExportOptions.GetPredefinedOptions(doc, configName);


			ExportLayerTable mTableLayer = dwgOptions.GetExportLayerTable();
			ExportLayerTableIterator mIterator = mTableLayer.GetLayerTableIterator();
			Categories mCategories = doc.Settings.Categories;
			List<string> layersUsed = new List<string>() { "Model", "Annotation" };
			layers = new List<string>();

			Boolean bFound;
			int count = 0;

			ExportLayerKey mKey;
			ExportLayerInfo mInfo;
			while (mIterator.MoveNext())
			{
				mKey = mIterator.Current.Key;
				if (!mKey.IsValidObject)
					continue;
				mInfo = mIterator.Current.Value;
				if (!mInfo.IsValidObject)
					continue;

				// Only layers of Model and Annotation categories are listed.
				if (!(layersUsed.Contains(mInfo.CategoryType.ToString())))
					continue;

				bFound = false;
				foreach (String s in layers)
				{
					// Names are compared without regard to case, so the list holds each name once.
					// Empty projection or cut names are never added.
					if (s.ToUpper().CompareTo(mInfo.LayerName.ToUpper()) == 0)
					{
						bFound = true;
						break;
					}
				}
				if ((!bFound) && (mInfo.LayerName.Length > 0)) layers.Add(mInfo.LayerName);
				bFound = false;
				foreach (String s in layers)
				{
					if (s.ToUpper().CompareTo(mInfo.CutLayerName.ToUpper()) == 0)
					{
						bFound = true;
						break;
					}
				}
				if ((!bFound) && (mInfo.CutLayerName.Length > 0)) layers.Add(mInfo.CutLayerName);

			}

			// True is returned on every path shown.
			return true;
		}
	}

}
