using System;
using System.Collections.Generic;
using System.Drawing;

using FenreVan.SPIToolkit;
using FenreVan.Controls.RecorderChart;
using FenreVan.Controls.ProjectTree;
using FenreVan.Controls.FileRecorder;

using System.Xml;


namespace FenreVan.Controls
{
    /// <summary>
    /// Static entry point for building and changing the project tree; every member works on the
    /// single tree held in "tree", so ProjectTree must be set before any other call.
    /// </summary>
    public static class ProjectTreeFactory
    {
        private static ProjectTreeControl tree;
        public static IProjectTree ProjectTree
        {
			get
            {
				return tree;
			}
            set
            {
                // A value that is not a ProjectTreeControl is stored as null, so later calls
                // through "tree" throw.
                tree = value as ProjectTreeControl;
            }
        }

        private static string VERSION_NUMBER_3_2_0_0 = "3.2.0.0";
        private static string VERSION_NUMBER_NO_VERSION = "no version";

        /// <summary>
        /// Yields only major and minor, for example "3.2", not the full four-part version.
        /// </summary>
        private static string AppVersion {
            get {
                int major = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
                int minor = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor;
                return major + "." + minor;
            }
        }

		/// <summary>
		/// Open device configurations from an xml elemst.
		/// Also mapps device configurations loaded to actual devices conected, the user can change the mapping if necessary
		/// </summary>
		/// <param name="cfgFile"></param>
        public static void OpenDeviceConfiguration(string cfgFile )
		{
            XmlDocument xml = new XmlDocument();
            // No resolver is set, so external entities and DTDs named in the loaded file are not
            // fetched.
            xml.XmlResolver = null;
            xml.Load( cfgFile );
			XmlElement root = xml.DocumentElement;
			//mapps configuration devices to one actual device connected
			//user give the mapping
			Dictionary < string, string > deviceIDMapps = MapDeviceConfigurations( root );
            
            //verify configuration file version
            //check if file has the version property
            //old file(v.3.0.9.0) doesnt have version property
            
            string version = VERSION_NUMBER_NO_VERSION;
            // Files written without a software_data element keep the "no version" value and take
            // the older parse path, where every node is treated as a signal.
            foreach (XmlNode node in root) {
                if ( node.Name == "software_data" ) {
                    version = node.InnerText;
                    break;
                }
            }

			//parse configuration file
            foreach ( string deviceID in deviceIDMapps.Keys ) {
                // deviceID is the connected device and the dictionary value is the device id
                // stored in the file; nodes are read from the stored device and applied to the
                // connected one.
                foreach (XmlNode node in GetDeviceNode(deviceIDMapps[deviceID], root)) {
                    if (version == VERSION_NUMBER_NO_VERSION) {
                        
                        // Older files have no type attribute, so each node is applied as a plain
                        // signal.
                        string signalID = node.Attributes[ "id" ].InnerText;
                        TreeSignal signal = GetSignalFromDeviceRoot(deviceID, signalID);
                        signal.SetObjectData( node );
                    } else {
                        // > version == VERSION_NUMBER_3_2_0_0

                        string signalID = node.Attributes["id"].InnerText;
                        string type = node.Attributes[ "type" ].InnerText;
                        // Stays "0" for Signal nodes; only SubSignal nodes carry a subindex
                        // attribute.
                        string subindex = "0";

                        if ( type == "Signal" ) {
                            TreeSignal signal = GetSignalFromDeviceRoot(deviceID, signalID);
                            signal.SetObjectData(node);
                        } else if ( type == "SubSignal" ) {
                            subindex = node.Attributes["subindex"].InnerText;
                            TreeSignal signal = GetSignalFromDeviceRoot(deviceID, signalID);
                            // Convert.ToInt16 throws on a subindex outside -32768 to 32767 or on
                            // non-numeric text.
                            SubSignalTreeNode subSignalNode = CreateSubSignalNode( signal.DeviceSNR, signal.SignalID, Convert.ToInt16( subindex ));
                            subSignalNode.Signal.SetObjectData( node );
                            //Add subsignal to signal node
                            DeviceSignalTreeNode signalNode = GetSignalNodeFromSignal( signal.DeviceSNR, signal.SignalID );
                            // The sub-signal is added to the tree only here; CreateSubSignalNode
                            // returns it unattached.
                            signalNode.Nodes.Add( subSignalNode );
                        }
                    
                    }
                }
            }
		}

		/// <summary>
		/// Map device configuration in a file with actual devices connected.
		/// The user interface ConfigurationsMapperForm is used
		/// </summary>
		/// <param name="root"></param>
		/// <returns> dictionary with key = deviceID (radix) configuration, value = deviceID actual device (radix)</returns>
		private static Dictionary < string, string > MapDeviceConfigurations( XmlElement root )
		{
			Dictionary < string, string > deviceIDMapsReturn = new Dictionary<string,string>();
			
			//get list of current connected devices
			List< string > currentDevicesList = new List<string>();
			// Only devices already in the tree are offered as mapping targets.
			foreach ( DeviceTreeNode node in tree.DevicesRoot.Nodes )
			{
				currentDevicesList.Add( node.DeviceSNR );
			}
			
			// The dialog is disposed when it is done with, as a form shown modally is not.
			using ( ConfigurationsMapperForm configurationsMapperForm = new ConfigurationsMapperForm() )
			{
				// If the lists cannot be filled, an empty mapping is returned and nothing is loaded.
				if ( !configurationsMapperForm.FillConfigurationsLists( currentDevicesList, root ))
					return deviceIDMapsReturn;
				
				if ( configurationsMapperForm.ShowDialog() == System.Windows.Forms.DialogResult.OK )
				{
					// Cancelling the dialog also leaves the mapping empty.
					deviceIDMapsReturn = configurationsMapperForm.GetDeviceIDMapping();
				}
			}
			return deviceIDMapsReturn;
		}
		
		public static void SaveAllDeviceConfigurations( string cfgFile )
        {
            // The file is built as text line by line; signal data is written verbatim as returned
            // by GetObjectData.
            System.IO.StreamWriter file = new System.IO.StreamWriter(cfgFile);
            file.WriteLine( "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><!-- FenreVan Version " 
                + System.Windows.Forms.Application.ProductVersion + " -->" );
            file.WriteLine("<configuration_data>");
            
            //software informations
            file.WriteLine("<software_data>");
            
            //applicaton version
            file.WriteLine( "  <property id=\"version\">" +  System.Windows.Forms.Application.ProductVersion.ToString() + "</property>" );
            
            file.WriteLine("</software_data>");


            foreach (DeviceTreeNode deviceTreeNode in tree.DevicesRoot.Nodes)
			{
                // The device id is written as the "id" attribute that GetDeviceNode matches on
                // when loading.
                file.WriteLine("  <device id=\"" + deviceTreeNode.DeviceSNR + "\">");
                foreach (DeviceSignalTreeNode signalTreeNode in deviceTreeNode.Nodes)
				{
					file.Write(signalTreeNode.Signal.GetObjectData());
					// Sub-signals follow their parent signal, inside the same device element.
					foreach (SubSignalTreeNode subSignalTreeNode in signalTreeNode.Nodes)
					{
						file.Write(subSignalTreeNode.Signal.GetObjectData());
					}
				}
                file.WriteLine("  </device>");
            }
            file.WriteLine("</configuration_data>");
            file.Close();
        }
 
        public static void FillProjectTree()
        {
            //get device list
            STKDeviceFactory.UpdateDeviceList();
        	// BeginUpdate must be paired with EndUpdate below, or the tree view stops redrawing.
        	tree.TreeView.BeginUpdate();
            //insert deviceNodes with signals and subsignals in devicenode
            foreach (string deviceSNR in STKDeviceFactory.DeviceSNRs)
            {
                //create deviceNode
                AddDeviceTreeNode( deviceSNR );
				//create deviceSignal with his subsignals
            }
            //fill chart signal nodes
            LoadLastChartConfiguration();
            tree.TreeView.EndUpdate();
            tree.TreeView.ExpandAll();
        }
        
		public static void ExpandProjectTree()
		{
			tree.TreeView.ExpandAll();
		}
		
		public static DeviceTreeNode AddDeviceTreeNode( string deviceSNR )
		{
            DeviceTreeNode deviceNode = MakeDefaultDeviceNode(deviceSNR);
            // LoadLastDeviceConfiguration is run before the node is attached to the tree.
            LoadLastDeviceConfiguration( deviceNode );
            tree.DevicesRoot.Nodes.Add( deviceNode );
			tree.DevicesRoot.ExpandAll();
			return deviceNode;
		}
        
		private static void LoadLastChartConfiguration()
		{
		}
        
		private static bool LoadLastDeviceConfiguration( DeviceTreeNode node )
		{
			return false;
		}
		
		private static DeviceTreeNode MakeDefaultDeviceNode( string deviceSNR )
		{
			DeviceTreeNode node = new DeviceTreeNode( deviceSNR );
			
			// One default signal node is created for each signal id the device reports, in that
			// order, which also fixes the colour order.
			foreach ( string signalID in node.Device.SignalIDs )
			{
				AddDefaultDeviceSignalNode(  node, signalID  );
			}
			return node;
		}
		
		public static SubSignalTreeNode CreateSubSignalNode(string deviceSNR, string signalID, int counter )
		{
            TreeSignal signal = GetSignalFromDeviceRoot( deviceSNR, signalID );
			TreeSubSignal subSignal = new TreeSubSignal( signal.stkSignal );
			subSignal.SubIndex = counter;
			SubSignalTreeNode subSignalTreeNode = new SubSignalTreeNode( subSignal );
			//set default name
			subSignal.DisplayName = signal.DisplayName + "_" + counter.ToString();
			return subSignalTreeNode;
		}
		
        #region Recorder Chart Operations

        public static void RemoveChartSubSignalNode(TreeSubSignal signal)
		{
            // A copy is enumerated, since matching nodes are removed from the collection.
            foreach (Object node in new System.Collections.ArrayList(tree.Chart.Nodes))
            {
				// Exact type match, so subclasses of the node type are not matched.
				if (node.GetType() == typeof(ChartSubSignalTreeNode) )
				{
					if ((( node as ChartSubSignalTreeNode).Signal.DeviceSNR == signal.deviceSNR )
						&&
						(( node as ChartSubSignalTreeNode).Signal.SignalID == signal.signalID )
						&&
						(( node as ChartSubSignalTreeNode).Signal.SubIndex == signal.SubIndex ))
					{
						tree.Chart.Nodes.Remove( node as ChartSubSignalTreeNode );
                        tree.CallOnDelete(node as ChartSubSignalTreeNode);
                    }
				}
            }
        }

		public static void RemoveChartSignalNode(TreeSignal signal)
		{
			foreach ( Object node in new System.Collections.ArrayList( tree.Chart.Nodes ))
			{
				if ( node.GetType() == typeof( ChartSignalTreeNode ) )
				{
					if (( ( node as ChartSignalTreeNode ).Signal.DeviceSNR == signal.deviceSNR )
					    && ( ( node as ChartSignalTreeNode ).Signal.SignalID == signal.signalID ))
					{
						tree.Chart.Nodes.Remove( node as ChartSignalTreeNode );
                        tree.CallOnDelete(node as ChartSignalTreeNode);
                    }
				}
			}
		}
		
        /// <summary>
        /// Returns an existing chart node for the same device, signal and sub-index instead of
        /// adding a duplicate.
        /// </summary>
        public static ChartSubSignalTreeNode AddChartSubSignalNode(string deviceSNR, string signalID, int subIndex)
		{
            //verify if exist an equal subsignal on tree, return it if exist
            foreach (Object node in tree.Chart.Nodes )
            {
            	if ( node.GetType() == typeof( ChartSubSignalTreeNode ) )
            	{
	            	if (( ( node as ChartSubSignalTreeNode ).Signal.DeviceSNR == deviceSNR )
	            	    && ( ( node as ChartSubSignalTreeNode ).Signal.SignalID == signalID )
	            	    && ( ( node as ChartSubSignalTreeNode ).Signal.SubIndex == subIndex ))
            		{
            			//subsignal found, return it
            			return node as ChartSubSignalTreeNode;
            		}
            	}
            }
            //subsignal with specified 
			TreeSubSignal subSignal = GetSubSignalFromSignalNode(deviceSNR, signalID, subIndex);
            ChartSubSignalTreeNode chartSubSignalNode = new ChartSubSignalTreeNode( subSignal );
            tree.Chart.Nodes.Add( chartSubSignalNode );
			return chartSubSignalNode;
        }
        
        public static ChartSignalTreeNode AddChartSignalNode(string deviceSNR, string signalID)
		{
            //verify if exist an equal subsignal on tree, return it if exist
            foreach (Object node in tree.Chart.Nodes )
            {
            	if ( node.GetType() == typeof( ChartSignalTreeNode ) )
            	{
	            	if (( ( node as ChartSignalTreeNode ).Signal.DeviceSNR == deviceSNR )
	            	    && ( ( node as ChartSignalTreeNode ).Signal.SignalID == signalID ) )
            		{
            			//signal found, return it
            			return node as ChartSignalTreeNode;
            		}
            	}
            }
            //signal with specified 
			TreeSignal signal = GetSignalFromDeviceRoot( deviceSNR, signalID );
            ChartSignalTreeNode chartSignalNode = new ChartSignalTreeNode( signal );
            tree.Chart.Nodes.Add( chartSignalNode );
			return chartSignalNode;
        }
        #endregion
        
        #region FileRecorder Operations
        
        public static FileRecorderSignalTreeNode AddFileRecorderSignalNode( string deviceSNR, string signalID )
		{
			//verify if signal exist on tree, return it if exist
			foreach ( Object node in tree.FileRecorder.Nodes )
			{
				if ( node.GetType() == typeof( FileRecorderSignalTreeNode ) )
				{
					if (( ( node as FileRecorderSignalTreeNode ).Signal.DeviceSNR == deviceSNR )
					    && ( ( node as FileRecorderSignalTreeNode ).Signal.SignalID == signalID ) )
					{
						//signal found, return it
						return node as FileRecorderSignalTreeNode;
					}
				}
			}
			//signal with specified 
			TreeSignal signal = GetSignalFromDeviceRoot( deviceSNR, signalID );
			FileRecorderSignalTreeNode fileRecorderSignalNode = new FileRecorderSignalTreeNode( signal );
			tree.FileRecorder.Nodes.Add( fileRecorderSignalNode );
			return fileRecorderSignalNode;
		}

		public static FileRecorderSubSignalTreeNode AddFileRecorderSubSignalNode( string deviceSNR, string signalID, int subIndex )
		{
			//verify if exist an equal subsignal on tree, return it if exist
			foreach ( Object node in tree.FileRecorder.Nodes )
			{
				if ( node.GetType() == typeof( FileRecorderSubSignalTreeNode ) )
				{
					if (( ( node as FileRecorderSubSignalTreeNode ).Signal.DeviceSNR == deviceSNR )
					    && ( ( node as FileRecorderSubSignalTreeNode ).Signal.SignalID == signalID )
					    && ( ( node as FileRecorderSubSignalTreeNode ).Signal.SubIndex == subIndex ))
					{
						//subsignal found, return it
						return node as FileRecorderSubSignalTreeNode;
					}
				}
			}
			//subsignal with specified 
			TreeSubSignal subSignal = GetSubSignalFromSignalNode( deviceSNR, signalID, subIndex );
			FileRecorderSubSignalTreeNode fileRecorderSubSignalNode = new FileRecorderSubSignalTreeNode( subSignal );
			tree.FileRecorder.Nodes.Add( fileRecorderSubSignalNode );
			return fileRecorderSubSignalNode;
		}
		
		public static void RemoveFileRecorderSubSignalNode( TreeSubSignal signal )
		{
			foreach ( Object node in new System.Collections.ArrayList( tree.FileRecorder.Nodes ))
			{
				if ( node.GetType() == typeof( FileRecorderSubSignalTreeNode ) )
				{
					if (( ( node as FileRecorderSubSignalTreeNode ).Signal.DeviceSNR == signal.deviceSNR )
					    && ( ( node as FileRecorderSubSignalTreeNode ).Signal.SignalID == signal.signalID )
					    && ( ( node as FileRecorderSubSignalTreeNode ).Signal.SubIndex == signal.SubIndex ))
					{
						tree.FileRecorder.Nodes.Remove( node as FileRecorderSubSignalTreeNode );
                        tree.CallOnDelete(node as FileRecorderSubSignalTreeNode);
                    }
				}
				
			}
		}
		
		public static void RemoveFileRecorderSignalNode( TreeSignal signal )
		{
			foreach ( Object node in new System.Collections.ArrayList( tree.FileRecorder.Nodes ))
			{
				if ( node.GetType() == typeof( FileRecorderSignalTreeNode ) )
				{
					if (( ( node as FileRecorderSignalTreeNode ).Signal.DeviceSNR == signal.deviceSNR )
					    && ( ( node as FileRecorderSignalTreeNode ).Signal.SignalID == signal.signalID ))
					{
						tree.FileRecorder.Nodes.Remove( node as FileRecorderSignalTreeNode );
                        tree.CallOnDelete(node as FileRecorderSignalTreeNode);
                    }
				}
				
			}
		}
		
		public static void RemoveAllFileRecorderNodes()
		{
			// Only the tree nodes are cleared; the file recorder's own signals are left alone.
			tree.FileRecorder.Nodes.Clear();
		}
		#endregion
		
		public static void RemoveAllChartNodes()
		{
			tree.Chart.Nodes.Clear();
		}
		
		//remove all subsignals nodes
		public static void RemoveAllSubSignalNodes()
		{
			// Nodes are collected first because the device tree cannot be changed while it is
			// being enumerated.
			List < System.Windows.Forms.TreeNode > subSignalNodes = new List < System.Windows.Forms.TreeNode >();
			foreach ( DeviceTreeNode deviceNode in tree.DevicesRoot.Nodes )
			{
				foreach ( DeviceSignalTreeNode signalNode in deviceNode.Nodes )
				{
					foreach ( SubSignalTreeNode subSignalNode in signalNode.Nodes )
					{
						subSignalNodes.Add( subSignalNode );
					}
				}
			}
			//remove all subsignal nodes to avoid message on remove command
			for ( int i = subSignalNodes.Count - 1; i > -1; i-- ) tree.Remove( subSignalNodes[ i ] );
		}
		
		/// <summary>
		/// Get subsignals from a signal
		/// </summary>
		/// <param name="deviceSNR"></param>
		/// <param name="signalID"></param>
		/// <returns>list of subsignals</returns>
		public static List < TreeSubSignal > GetSubSignalsFromSignal( string deviceSNR, string signalID )
		{
			List < TreeSubSignal > subSignalsList = new List < TreeSubSignal >();
			DeviceSignalTreeNode signalNode = GetSignalNodeFromSignal( deviceSNR, signalID );
			foreach (SubSignalTreeNode subSignalNode in signalNode.Nodes )
			{
				subSignalsList.Add( subSignalNode.Signal );
			}
			return subSignalsList;
		}
		
		
		public static TreeSubSignal GetSubSignalFromSelectedSignalNode( string deviceSNR, string signalID, int subIndex )
		{
			// Searches only under the parent of the selected node; deviceSNR and signalID are not
			// used.
			foreach ( SubSignalTreeNode subNode in ( tree.Selected.Parent as DeviceSignalTreeNode).Nodes )
			{
				//subsignal found
				if ( subNode.Signal.SubIndex == subIndex)
				{
					return subNode.Signal;
				}
			}
			// If not found return new Subsignal
			return new TreeSubSignal();
		}
		
		/// <summary>
		/// Get a subsignal from a signal searching on all tree
		/// </summary>
		/// <param name="deviceSNR"></param>
		/// <param name="signalID"></param>
		/// <param name="subIndex"></param>
		/// <returns>
		/// Subsignal found if exits
		/// A new Subsignal if not found
		/// </returns>
		public static TreeSubSignal GetSubSignalFromSignalNode( string deviceSNR, string signalID, int subIndex )
		{
			foreach ( DeviceTreeNode deviceNode in tree.DevicesRoot.Nodes )
			{
				//if specified device with condition
				if ( deviceNode.DeviceSNR == deviceSNR )
				{
		            //search signal
		            foreach ( DeviceSignalTreeNode signalNode in deviceNode.Nodes )
		            {
		            	//signal found with supplied sub index
		                foreach ( SubSignalTreeNode subSignalNode in signalNode.Nodes )
		                {
		                	//subsignal found
							if ( 
							     ( subSignalNode.Signal.DeviceSNR == deviceSNR ) &&
							     ( subSignalNode.Signal.SignalID == signalID ) &&
							     ( subSignalNode.Signal.SubIndex == subIndex ))
							{
								return subSignalNode.Signal;
							}
		                }
		            }
				}
			}
			// If not found return new Subsignal
			return new TreeSubSignal();
		}

		/// <summary>
		/// Get a signal from a device searching on all tree
		/// a new signal is inserted on tree is not exist, and return it
		/// </summary>
		/// <param name="deviceSNR"></param>
		/// <param name="signalID"></param>
		/// <returns>signal found or a new signal</returns>
		public static TreeSignal GetSignalFromDeviceRoot( string deviceSNR, string signalID )
		{
            // Compares against the device's own serial, unlike other searches that use the node's
            // DeviceSNR.
            foreach (DeviceTreeNode deviceNode in tree.DevicesRoot.Nodes)
            {
                //if specified device in condition
                if (deviceNode.Device.DeviceSNR == deviceSNR) {
					//find signal
                	return GetSignalFromDeviceNode( deviceNode, signalID );
                }
            }
            //device SNR not found in tree, so create node
            //add default supplied signal
			//add device
			DeviceTreeNode newDeviceNode = AddDeviceTreeNode( deviceSNR );
			return GetSignalFromDeviceNode( newDeviceNode, signalID );
		}
        
		/// <summary>
		/// Search signal on device node, if don't exist creates it
		/// </summary>
		/// <param name="node">device node where search signal</param>
		/// <param name="signalID">signalID to search</param>
		/// <returns></returns>
		private static TreeSignal GetSignalFromDeviceNode( DeviceTreeNode node, string signalID )
		{
            //search signal on signals nodes
            foreach (DeviceSignalTreeNode signalNode in node.Nodes)
            {
                if (signalNode.Signal.SignalID == signalID)
                {
					//signal found
                	return signalNode.Signal;
                }
            }
            // A missing signal is created with default settings and added to the device.
            return AddDefaultDeviceSignalNode( node, signalID );
		}
		
		/// <summary>
		/// Add a node with default properties
		/// </summary>
		/// <param name="node">device node where to insert signal</param>
		/// <param name="signalID">signal to insert</param>
		/// <returns>inserted signal</returns>
		private static TreeSignal AddDefaultDeviceSignalNode( DeviceTreeNode node, string signalID )
		{
			//color set defined by specifications,
			//continuous repetition of the sequence
			Color[] colorSet = { 
				Color.Red,
				Color.DarkOrange,
				Color.Green,
				Color.Blue,
				Color.Crimson,
				Color.DarkKhaki,
				Color.DarkGreen,
				Color.DarkSlateBlue
			};

			TreeSignal newSignal = new TreeSignal(node.Device.GetSignal( signalID ));
			//sets color based on colorSet list
			newSignal.LineColor = colorSet[ node.Nodes.Count % colorSet.Length ];
			node.Nodes.Add( new DeviceSignalTreeNode( newSignal ));
			return newSignal;
		}
		
		
		/// <summary>
		/// Search a signal node from a signal
		/// </summary>
		/// <param name="signal"></param>
		/// <returns>signal node if found or null if not</returns>
		public static DeviceSignalTreeNode GetSignalNodeFromSignal( string deviceSNR, string signalID )
		{
            //search signal
            foreach ( DeviceTreeNode deviceNode in tree.DevicesRoot.Nodes )
            {
				//if specified device with condition
				if ( deviceNode.DeviceSNR == deviceSNR )
				{
					//search signal
					foreach ( DeviceSignalTreeNode signalNode in deviceNode.Nodes )
		            {
		                if ( signalNode.Signal.SignalID == signalID )
		                {
							//signal found
		                    return signalNode;
		                }
		            }
				}
            }
			// Callers that use the result directly will throw on null.
			return null;
		}
		
		/// <summary>
		/// Find a device node in xml file from deviceSNR
		/// </summary>
		/// <param name="deviceSNR"></param>
		/// <param name="root">root configuration device</param>
		/// <returns>XmlNode of device, null if not found</returns>
		private static XmlNode GetDeviceNode( string deviceSNR, XmlElement root )
		{
		    // Only direct children of the root are searched, not nested elements.
		    foreach ( XmlNode descendant in root )
			{
				if ( descendant.Name.ToString() == "device" )
				{
					// Every child element named "device" must have an "id" attribute.
					if ( deviceSNR == descendant.Attributes[ "id" ].InnerText )
					{
						return descendant;
					}
				}
			}
			return null;
		}
    }
}
