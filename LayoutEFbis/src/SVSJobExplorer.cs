using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

using InspManagerDLL;
using CustomSteps;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;

namespace LayoutEFbis
{
	/// <summary>
	/// Summary description for UC_SVSJobExplorer.
	/// </summary>
	public class SVSJobExplorer : CustomSteps.JobExplorer
	{
		#region ************************************ Membri dati

		//Rappresentazione dei nodi dell'ispezione
		TreeNode rootNode;
		TreeNode versionNode;
		TreeNode modelTypeNode;
		TreeNode cmosNode;
		TreeNode triggerNode;
		TreeNode illNode;
		TreeNode outputsNode;
		TreeNode toolsNode;
		TreeNode logicalToolsNode;
		TreeNode treeNode1;

		//Modello
		SVSInspection inspectionModel;

		//Culture corrente
		System.Globalization.CultureInfo culture;

		//Prima lettura delle statistiche dopo un aggiornamento dell'albero
		bool _fistStatistic = true;	

		//Stringhe da leggere da risorse in funzione della lingua
		string defaultRootNode   = "No Inspection loaded";
		/// <summary>
		/// These English defaults hold until Culture is first set.
		/// </summary>
		string versionNodeName   = "Version";
		string modelTypeNodeName = "Model Type";
		string cmosNodeName      = "Camera Settings";
		string triggerNodeName   = "Trigger";
		string illNodeName       = "Illuminators";
		string outNodeName       = "Outputs";
		string singleOutNodeText = "OUT";
		/// <summary>
		/// This value is never read from resources, so output node names stay fixed across
		/// languages.
		/// </summary>
		string singleOutNodeName = "OUTPUT";
		string toolsNodeName     = "Tools";
		string logicalToolsNodeName = "Logical Tools";
		string HWrevNodeName = "HW Revision";
		#endregion

		#region ************************************ Costruttore e Distruttore

		/// <summary>
		/// Setting Model to null here puts the placeholder tree in place before any inspection is
		/// linked.
		/// </summary>
		public SVSJobExplorer()
		{
			InitializeComponent();
			//Istanzio le root dei nodi
		    treeNode1 = new System.Windows.Forms.TreeNode(defaultRootNode, 0, 0);
			//Aggiorno
			Model = null;
		}

		#endregion

		#region ************************************ Proprieta' pubbliche

		/// <summary>
		/// Collega un modello di tipo SVSInspection alla vista, generando un evento
		/// InspectionLinked
		/// </summary>
		public SVSInspection Model 
		{
			get 
			{
				return inspectionModel;
			}
			set 
			{	
				//Sgancio la callback dal modello precedente
				if (inspectionModel != null)
					inspectionModel.InspectionEvent -= new SVSInspection.InspectionEventHandler(inspectionModel_InspectionEvent);
				//Aggancio il modello
				inspectionModel = value;
				//Se Ispezione nulla
				if (inspectionModel == null)
				{
					//Init Albero
					SuspendLayout(); 
					// The same placeholder node is reused on every reset and relabelled with the
					// current language.
					treeNode1.Text = defaultRootNode;
					treeView1.Nodes.Clear();
					treeView1.Nodes.Add(treeNode1);
					ResumeLayout();									
					//return
					return;
				}
				
				//Aggancio la callback dell'inspEvent, all'interno della quale aggiornero' la visualizzazione
				inspectionModel.InspectionEvent += new SVSInspection.InspectionEventHandler(inspectionModel_InspectionEvent);
				//Aggiornamento Vista
				UpdateView();
				
			}
		}

		#endregion

		#region ************************************ Metodi privati
		
		/// <summary>
		/// Per l'aggiornamento multilingua: riaggiorna la struttura ad albero, recuperando i nodi da
		/// risorse e non file
		/// </summary>
		private void UpdateCulture()
		{
			//Verifico se passo da un altro thread
			if (this.InvokeRequired)
			{
				//Non posso toccare il thread corrente perche' diverso da siuaggiornamentoview
				UpdateCultureCallBack updateCulture = new UpdateCultureCallBack(UpdateCulture);
				//Invoco il metodo di aggiornamento
				this.Invoke(updateCulture);
			}
			else
			{				
				// The rebuild after loading is needed because NodeSelected matches section texts
				// against these names. Stale section texts would stop clicks from being
				// recognised.
				System.Resources.ResourceManager resManager= new System.Resources.ResourceManager("LayoutEFbis.Labels.SVSJobExplorer.culture", this.GetType().Assembly);
				
				defaultRootNode   = resManager.GetString("defaultTreeRoot_label",	culture);
		
				versionNodeName   = resManager.GetString("versionNode",	   		    culture);
				modelTypeNodeName = resManager.GetString("modelTypeNode",	   	    culture);				
				cmosNodeName      = resManager.GetString("cmosNode",	   			culture);
				illNodeName       = resManager.GetString("illNode",	   		  		culture);
				triggerNodeName   = resManager.GetString("triggerNode",	   			culture);
				outNodeName       = resManager.GetString("outNode",	   		  		culture);
				toolsNodeName     = resManager.GetString("toolsNode",		  		culture);
				logicalToolsNodeName = resManager.GetString("logicalToolsNode",culture);
				singleOutNodeText = resManager.GetString("singleOutNode",	  		culture);
				HWrevNodeName     = resManager.GetString("hwRev", culture);
				//Se ispezione nulla
				if(Model == null)
				{
					//Init Albero
					SuspendLayout(); 
					treeNode1.Text = defaultRootNode;
					treeView1.Nodes.Clear();
					treeView1.Nodes.Add(treeNode1);
					ResumeLayout();
					//Aggiornamento
					Update();
					//Fine
					return;
				}
				//Aggiorna View
				UpdateView();
			}
		}

		/// <summary>
		/// InspEvent Handler: metodo nel substrato di InspectionManager richiamato dall'ispezione
		/// in caso di evento scatenato sul database
		/// </summary>
		/// <param name="sender">Mittente evento (Ispezione)</param>
		/// <param name="se">Dati associati all'evento</param>
		private void inspectionModel_InspectionEvent(object sender, InspectionEventArgs se)
		{
			//Filtro l'evento da gestire
			switch (se._eventType)
			{
				// Full results, tool-group restore and both kinds of new result all take the same
				// path, which re-reads every output and tool string and flags the next fast result
				// to rebuild the statistic children.
				case (int)InspectionEvent.UP_RESULT_FROM_TEST://Ho un risultato di test e quindi aggiorno la statitistica relativa
					UpdateResult();
					break;
				// Fast results use the short string form and normally only recolour nodes, so the
				// tree repaints only when something actually changed.
				case (int)InspectionEvent.FST_UP_RESTLT_FRM_TEST://Ho un risultato di test veloce e quindi aggiorno la statistica relativa
					UpdateFastResult();
					break;
				case (int)InspectionEvent.RESTORE_TOOLGROUP_ACQ:
					UpdateResult();
					break;
				case (int)InspectionEvent.DB_UPDATED:
					UpdateView();
					break;
				case (int)InspectionEvent.NEW_RESULT:
					UpdateResult();//Aggiorno la statistica nell'albero
					break;
				case (int)InspectionEvent.NEW_RESULT_ON_LINE:
					UpdateResult();//Aggiorno la statistica nell'albero
					break;
				case (int)InspectionEvent.DB_INIT:
					UpdateView();//Aggiorno la vista
					break;
				// Selecting a tool leaves the tree as it is. Every other listed event, and any
				// unknown event, falls through to a full rebuild.
				case (int)InspectionEvent.TOOL_SELECTED:
					break;
				case (int)InspectionEvent.CMOS_CHANGED:
				case (int)InspectionEvent.TOOL_CHANGED:
				case (int)InspectionEvent.TOOL_ADDED:
				case (int)InspectionEvent.TOOL_DELETED:
				case (int)InspectionEvent.TOOL_RENAMED:
				case (int)InspectionEvent.TOOL_STATUS_CHANGED:
				case (int)InspectionEvent.TOOL_UP:
				case (int)InspectionEvent.TOOL_DOWN:
				default:
					UpdateView();
					break;
			}
		}

		/// <summary>
		/// Aggiorna i risultati associati ai nodi dell'albero (richiamato dal thread di ispezione)
		/// </summary>
		public void UpdateResult()
		{
			//Check InvokeRequest
			if (treeView1.InvokeRequired)
			{
				// Invoke blocks the calling inspection thread until the UI thread has run this
				// method. The return keeps the rest of the body off the worker thread.
				UpdateResultCallBack updResultCB = new UpdateResultCallBack(UpdateResult);
				Invoke(updResultCB);
				return;
			}
			//Aggiorno root 
			_fistStatistic = true;
            
			//Aggiorno l'etichetta dei Nodi che rappresentano i result delle uscite
			int i = 0;
			// Outputs are matched by position: child i of outputsNode must be
			// InspectionOutputParams[i], which holds because UpdateView builds them in that order.
			// Each child's text is replaced by entry j of the output's strings, so the array needs
			// at least as many entries as the node has children (four from UpdateView).
			if(outputsNode != null )
			{
				System.Collections.IEnumerator en = outputsNode.Nodes.GetEnumerator();
				while(en.MoveNext())
				{
					TreeNode tn = (TreeNode)en.Current;
					//Verifico il risultato e aggiorno colore
					if ((inspectionModel.InspectionOutputParams[i] as VisionToolLibrary5.LogicalTool).Result)
						tn.ForeColor = Color.Green;
					else 
						tn.ForeColor = Color.Red;
					//Recupero la stringa relativa all'uscita
					string[] redString = inspectionModel.InspectionOutputParams[i++].ToStringArray(culture);
					//Leggo gli attributi
					System.Collections.IEnumerator en2 = tn.Nodes.GetEnumerator();
					int j = 0;
					while(en2.MoveNext())
						((TreeNode)en2.Current).Text = redString[j++];
				}
			}
			
			//Aggiorno l'etichetta dei Nodi che rappresentano i result degli strumenti
			if(toolsNode != null)
			{
				// Only non-logical tools are handled here; logical tools are handled in the next
				// block.
				foreach(SVSInspectionElement Element in inspectionModel.InspectionToolsPool )
				{
					//Filtro i risultati dei soli strumenti
					if (!SVSToolFactory.IsLogicalTool(((VisionToolLibrary5.LogicalTool)Element).ToolType))
					{
						//Nome e stringa tot associate ai nodi
						string toolName = ((VisionToolLibrary5.LogicalTool)Element).ToolName;
						string[] redString  = Element.ToStringArray(culture);
						//Scorro i nodi degli strumenti per aggiornarne il risultato
						IEnumerator en = toolsNode.Nodes.GetEnumerator();
						while(en.MoveNext())
						{
							TreeNode tn = (TreeNode)en.Current;
							//Nome nodo= nome risultato
							if(tn.Text.Equals(toolName))
							{
								//Scorro i risultati recuperati dalla stringa che arriva dagli strumenti
								int i1 = 1;//Salto il nome
								//Aggiorno i nodi solo se lo strumento restituisce dei campi
								if (redString.Length != 0)
								{
									//Se il numero di nodi e' diverso dal numero di campi nella stringa risultato
									if (tn.Nodes.Count != redString.Length - 1)
									{
										//Ripristina la lettura dei nodi interni in tutto quelli statistici
										tn.Nodes.Clear();

										// Entry 0 is the tool name, so children take entries 1 to
										// Length-1. For example, 5 strings give 4 child nodes.
										// When the count differs, the children are rebuilt from
										// scratch.
										for(i1 = 1;i1<redString.Length;i1++)
										{														
											TreeNode tn2 = new TreeNode(redString[i1], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo);
											tn.Nodes.Add(tn2);
										}
		
									}
									else
									{
										//Aggiorno i soli nodi statistici
										IEnumerator endn = tn.Nodes.GetEnumerator();
										while(endn.MoveNext())
										{
											// In this branch the child count already equals
											// Length-1, so each child gets the entry with the same
											// position plus one.
											if(i1 > 0 && i1 < redString.Length)
												((TreeNode)endn.Current).Text = redString[i1];
											else if (i1 >= redString.Length) //Se non ho più corrispondenza di campi remove
												((TreeNode)endn.Current).Remove();
											//Next
											i1++;
										}
									}
								}
								//Aggiorno il risultato del passo nodo
								if(((VisionToolLibrary5.LogicalTool)Element).Result)
									tn.ForeColor = Color.Green;
								else
									tn.ForeColor = Color.Red;
								// Only the first node with a matching name is updated. A second
								// tool with the same name would never be refreshed.
								break;
							}
						}
					}
				}
			}

			//Aggiorno l'etichetta dei Nodi che rappresentano i result delle logiche
			if(logicalToolsNode != null)
			{
				foreach(SVSInspectionElement Element in inspectionModel.InspectionToolsPool )
				{
					//Filtro i risultati dei soli strumenti
					if(SVSToolFactory.IsLogicalTool(((VisionToolLibrary5.LogicalTool)Element).ToolType))
					{
						//Nome e stringa tot associate ai nodi
						string toolName = ((VisionToolLibrary5.LogicalTool)Element).ToolName;
						string[] redString  = Element.ToStringArray(culture);
						//Scorro i nodi degli strumenti per aggiornarne il risultato
						IEnumerator en = logicalToolsNode.Nodes.GetEnumerator();
						while(en.MoveNext())
						{
							TreeNode tn = (TreeNode)en.Current;
							//Nome nodo= nome risultato
							if(tn.Text.Equals(toolName))
							{
								//Scorro i risultati recuperati dalla stringa che arriva dagli strumenti
								int i1 = 1;//Salto il nome
								// A tool with no strings was never added to the tree by
								// UpdateView, so only its colour would change, and no node carries
								// its name anyway.
								if (redString.Length != 0)
								{
									IEnumerator endn = tn.Nodes.GetEnumerator();
									while(endn.MoveNext())
									{
										// Logical tool children are overwritten in place. The
										// child count set at build time is assumed to fit the
										// string array.
										if(i1 > 0)
											((TreeNode)endn.Current).Text = redString[i1];										
										//Next
										i1++;
									}
								}
								//Aggiorno il risultato del passo nodo
								if(((VisionToolLibrary5.LogicalTool)Element).Result)
									tn.ForeColor = Color.Green;
								else
									tn.ForeColor = Color.Red;
								break;
							}
						}
					}
				}
			}

																		  								                
		}

		/// <summary>
		/// Aggiorna i risultati associati ai nodi dell'albero (richiamato dal thread di ispezione) in fast
		/// </summary>
		public void UpdateFastResult()
		{
			//Controllo se thread oppure no
			if (treeView1.InvokeRequired)
			{
				UpdateFastResultCallBack updResultCB = new UpdateFastResultCallBack(UpdateFastResult);
				Invoke(updResultCB);
				return;
			}
			
			//Aggiorno root con aggiornamento result esteso
			bool updTreeView = false; 
										   
			//Aggiorno l'etichetta dei Nodi che rappresentano i result delle uscite
			int i = 0;
			if(outputsNode != null )
			{
				System.Collections.IEnumerator en = outputsNode.Nodes.GetEnumerator();
				while(en.MoveNext())
				{
					TreeNode tn = (TreeNode)en.Current;
					//Verifico il risultato e aggiorno colore
					if ((inspectionModel.InspectionOutputParams[i] as VisionToolLibrary5.LogicalTool).Result)
						tn.ForeColor = Color.Green;
					else 
						tn.ForeColor = Color.Red;
					//Recupero la stringa relativa all'uscita
					string[] redString = inspectionModel.InspectionOutputParams[i++].ToStringArray(culture);
					//Leggo gli attributi
					System.Collections.IEnumerator en2 = tn.Nodes.GetEnumerator();
					int j = 0;
					while(en2.MoveNext())
						((TreeNode)en2.Current).Text = redString[j++];
				}
			}

			//Aggiorno l'etichetta dei Nodi che rappresentano i result degli strumenti
			if(toolsNode != null)
			{
				foreach(SVSInspectionElement Element in inspectionModel.InspectionToolsPool )
				{
					//Filtro i risultati dei soli strumenti
					if (!SVSToolFactory.IsLogicalTool(((VisionToolLibrary5.LogicalTool)Element).ToolType))
					{
						//Nome e stringa tot associate ai nodi
						string toolName = ((VisionToolLibrary5.LogicalTool)Element).ToolName;
						// The second argument selects the fast form of the strings. It is used to
						// reshape children only on the first pass after a rebuild or a full
						// result.
						string[] redString  = Element.ToStringArray(culture, true);
						//Scorro i nodi degli strumenti per aggiornarne il risultato
						IEnumerator en = toolsNode.Nodes.GetEnumerator();
						while(en.MoveNext())
						{
							TreeNode tn = (TreeNode)en.Current;
							//Nome nodo= nome risultato
							if(tn.Text.Equals(toolName))
							{
								//1 ) Aggiorno, se e' un nuovo risultato, l'albero con le nuove caselle: lettura statistiche
								if (_fistStatistic)
								{
									// _fistStatistic is set by UpdateView and UpdateResult and
									// cleared at the end of this method. So only the first fast
									// result after either one replaces the children. Later fast
									// results only touch colours.
									tn.Nodes.Clear();

									//Scorro i risultati per aggiungere i nodi statistici (1 nodo per rigo)
									for(int i1 = 1;i1<redString.Length;i1++)
									{														
										TreeNode tn2 = new TreeNode(redString[i1], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo);
										tn.Nodes.Add(tn2);
									}
								}
								
								//2 ) Aggiorno colore del risultato globale
								if(((VisionToolLibrary5.LogicalTool)Element).Result) 
								{
									//Cambio colore del nodo solo se è diverso (setta updat su tree view)
									if (tn.ForeColor.Equals(Color.Green)) 
										break;
									else 
									{
										// Record that a colour changed, so the tree is repainted
										// once at the end instead of per node.
										updTreeView = true;
										tn.ForeColor = Color.Green;
									}
								}
								else
								{
									//Cambio colore del nodo solo se è diverso (setta updat su tree view)
									if (tn.ForeColor.Equals(Color.Red)) 
										break;
									else 
									{
										updTreeView = true;
										tn.ForeColor = Color.Red;
									}
								}
								// At most one node per tool is touched; the early breaks above
								// likewise leave the node loop when the colour is already right.
								break;
							}
						}
					}
				}
			}
			
			//Aggiorno l'etichetta dei Nodi che rappresentano i result delle logiche
			if(logicalToolsNode != null)
			{
				foreach(SVSInspectionElement Element in inspectionModel.InspectionToolsPool )
				{
					//Filtro i risultati dei soli strumenti
					if(SVSToolFactory.IsLogicalTool(((VisionToolLibrary5.LogicalTool)Element).ToolType))
					{
						//Nome e stringa tot associate ai nodi
						string toolName = ((VisionToolLibrary5.LogicalTool)Element).ToolName;
						// Same rule as for ordinary tools: fast strings, children replaced only on
						// the first pass.
						string[] redString  = Element.ToStringArray(culture, true);
						//Scorro i nodi degli strumenti per aggiornarne il risultato
						IEnumerator en = logicalToolsNode.Nodes.GetEnumerator();
						while(en.MoveNext())
						{
							TreeNode tn = (TreeNode)en.Current;
							//Nome nodo= nome risultato
							if(tn.Text.Equals(toolName))
							{
								//1 ) Aggiorno, se e' un nuovo risultato, l'albero con le nuove caselle: lettura statistiche
 								if (_fistStatistic) 
								{
									tn.Nodes.Clear();
									
									//Scorro i risultati per aggiungere i nodi statistici (1 nodo per rigo)
									for(int i1 = 1;i1<redString.Length;i1++)
									{														
										TreeNode tn2 = new TreeNode(redString[i1], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo);
										tn.Nodes.Add(tn2);
									}
								}
								
								//2 ) Aggiorno colore del risultato globale
								if (((VisionToolLibrary5.LogicalTool)Element).Result)
								{
									//Cambio colore del nodo solo se è diverso (setta updat su tree view)
									if (tn.ForeColor.Equals(Color.Green)) 
										break;
									else 
									{
										updTreeView = true;
										tn.ForeColor = Color.Green;
									}
								}
								else
								{
									//Cambio colore del nodo solo se è diverso (setta updat su tree view)
									if (tn.ForeColor.Equals(Color.Red)) 
										break;
									else 
									{
										updTreeView = true;
										tn.ForeColor = Color.Red;
									}
								}
								break;
							}
						}
					}
				}
			}
			
			//Se ho dovuto aggiornare gli alberi (solo la prima volta)
			if(_fistStatistic | updTreeView)
				treeView1.Update();
			//fine inizializzazione albero statistico con struttura per i risultati
			_fistStatistic = false; 
		}
	
		/// <summary>
		/// Modifica la vista sulla base del modello, ricostuendo l'albero facendo il parser dell'ispezione
		/// </summary>
		public void UpdateView()
		{
			//Check Thread (da non usare perche raller il sistema in caso di chiamate asincrone)
			if (treeView1.InvokeRequired)
			{
				UpdateViewCallBack updViewCB = new UpdateViewCallBack(UpdateView);
				Invoke(updViewCB);
				return;
			}

			//Aggiorno root 
			_fistStatistic = true;

			//Inizio aggiornamento treeview
			this.treeView1.SetExStyles();
			// BeginUpdate pairs with EndUpdate at the end, so the whole rebuild is drawn once.
			treeView1.BeginUpdate();

			//Creo nodo spt
			rootNode = new TreeNode(inspectionModel.InspectionName, (int)TreeViewIcons.Spt, (int)TreeViewIcons.Spt);
			
			//Inizializzo il nodo della versione
			string verText = versionNodeName + ": " + inspectionModel.InspectionVersion.ToString();
			// Every node is created anew on each rebuild. Node references kept from an earlier
			// build no longer belong to the tree.
			versionNode = new TreeNode(verText, (int)TreeViewIcons.Cnf, (int)TreeViewIcons.Cnf);
			rootNode.Nodes.Add(versionNode);

			//Inizializzazione del nodo del tipo modello
			string modelText = modelTypeNodeName + ": " +  ParamsTable.GetModelType(Convert.ToByte(inspectionModel.ModelType), culture);
			// Convert.ToByte throws OverflowException for a model type outside 0 to 255.
			modelTypeNode = new TreeNode(modelText, (int)TreeViewIcons.Cnf, (int)TreeViewIcons.Cnf);
			rootNode.Nodes.Add(modelTypeNode);
			
			//Inizializzazione del nodo relativo ai parametri della visione
			cmosNode = new TreeNode(cmosNodeName, (int)TreeViewIcons.Cnf, (int)TreeViewIcons.Cnf);
			// Each string of the camera parameters becomes one child. The trigger and illuminator
			// sections follow the same rule.
			string[] treeN = inspectionModel.InspectionCmosParams.ToStringArray(culture);
			for(int i=0; i<treeN.Length; i++)
				cmosNode.Nodes.Add(new TreeNode(treeN[i], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo));
			//Aggiunta del nodo in testa
			rootNode.Nodes.Add(cmosNode);
	
			//Inizializzazione del nodo relativo ai parametri del trigger
			triggerNode = new TreeNode(triggerNodeName, (int)TreeViewIcons.Cnf, (int)TreeViewIcons.Cnf);
			treeN = inspectionModel.InspectionTriggerParams.ToStringArray(culture);
			for(int i=0; i<treeN.Length; i++)
				triggerNode.Nodes.Add(new TreeNode(treeN[i], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo));
			//Aggiunta del nodo in testa
			rootNode.Nodes.Add(triggerNode);

			//Inizializzazione del nodo relativo ai parametri delle luci
			illNode = new TreeNode(illNodeName, (int)TreeViewIcons.Cnf, (int)TreeViewIcons.Cnf);
			treeN = inspectionModel.InspectionIlluminatorParams.ToStringArray(culture);
			for(int i=0; i<treeN.Length; i++)
				illNode.Nodes.Add(new TreeNode(treeN[i], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo));
			//Aggiunta del nodo in testa
			rootNode.Nodes.Add(illNode);

			//Inizilizzazione del nodo relativo alle uscite
            outputsNode = new TreeNode(outNodeName, (int)TreeViewIcons.Cnf, (int)TreeViewIcons.Cnf);
			// Outputs are numbered from 1: the first is shown as singleOutNodeText + "1", e.g.
			// "OUT1", and named "OUTPUT1".
			int i1=0;
			foreach (InspOutputParams outputPar in inspectionModel.InspectionOutputParams)
			{
				//Recupero la stringa che rappresenta l'output
				string[] redString = outputPar.ToStringArray(culture);
				//Creo il nodo dell'uscita ed il suo nome
				TreeNode nodeOut = new TreeNode(singleOutNodeText + (i1+1),(int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo);
				// The Name comes from singleOutNodeName, which UpdateCulture never reloads. This
				// keeps the identifier raised by NodeSelected the same in every language while the
				// visible text is translated.
				nodeOut.Name = singleOutNodeName + (i1+1);
				//Inserisco i nodi delle uscite del singolo OUT
				for(int j=0; j<4; j++)
					nodeOut.Nodes.Add(new TreeNode(redString[j], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo));
				//Verifico se o.k. 
				if ((outputPar as VisionToolLibrary5.LogicalTool).Result)
					nodeOut.ForeColor = Color.Green;
				else
					nodeOut.ForeColor = Color.Red;	
				//Aggiungo il singolo out ai nodi out
				outputsNode.Nodes.Add(nodeOut);
				i1++;
			}
            //Aggiunta del nodo in testa
            rootNode.Nodes.Add(outputsNode);

			//Inizializzazione del nodo relativo ai parametri dei tools
			toolsNode = new TreeNode(toolsNodeName, (int)TreeViewIcons.Cnf, (int)TreeViewIcons.Cnf);
            // Tools whose string array is empty are left out of the tree entirely.
            foreach(SVSInspectionElement t in inspectionModel.InspectionToolsPool)
			{
				//Filtro i tools da quelli di logica (Solo per AND V1 e V2)
				if (!SVSToolFactory.IsLogicalTool(((VisionToolLibrary5.LogicalTool)t).ToolType))
				{
					//Array di stringhe per i campi del singolo tools
					string[] redString = t.ToStringArray(culture);
					//Verifico che non sia un tool non supportato dalla GUI
					if (redString.Length != 0)
					{
						//Recupero l'icona associata
						int treeViewIcono = GetTreeViewIcon(((VisionToolLibrary5.LogicalTool)t).ToolType);
						// Entry 0 becomes the node text and must equal ToolName for UpdateResult
						// and UpdateFastResult to find the node.
						TreeNode tool = new TreeNode(redString[0], treeViewIcono, treeViewIcono);

						for(int j=1; j<redString.Length; j++)
						{														
							TreeNode tn = new TreeNode(redString[j], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo);
							tool.Nodes.Add(tn);
						}
						if (((VisionToolLibrary5.LogicalTool)t).Result)
						{
							tool.ForeColor = Color.Green;
						}
						else
						{
							tool.ForeColor = Color.Red;
						}		
						toolsNode.Nodes.Add(tool);
					}
				}
			}
			//Aggiunta del nodo in testa
			rootNode.Nodes.Add(toolsNode);

			//Se l'ispezione e' dotata di logica inizializzo un nodo per outEnable
			if (inspectionModel.LogicalTool != null)
			{
				//Inizializzazione del nodo relativo ai parametri delle logiche
				logicalToolsNode = new TreeNode(logicalToolsNodeName, (int)TreeViewIcons.Cnf, (int)TreeViewIcons.Cnf);
				// This section is built only when the inspection has a LogicalTool. It draws on
				// the same pool, keeping only the logical tool types.
				foreach(SVSInspectionElement t in inspectionModel.InspectionToolsPool)
				{
					if(SVSToolFactory.IsLogicalTool(((VisionToolLibrary5.LogicalTool)t).ToolType))
					{
						//Array di stringhe per i campi del singolo tool logico
						string[] redString = t.ToStringArray(culture);
						if (redString.Length != 0)
						{
							//Recupero l'icona associata
							int treeViewIcono = GetTreeViewIcon(((VisionToolLibrary5.LogicalTool)t).ToolType);
							TreeNode tool = new TreeNode(redString[0], treeViewIcono, treeViewIcono);

							for(int j=1; j<redString.Length; j++)
							{														
								TreeNode tn = new TreeNode(redString[j], (int)TreeViewIcons.ToolInfo, (int)TreeViewIcons.ToolInfo);
								tool.Nodes.Add(tn);
							}
							//Aggiorno colore
							if (((VisionToolLibrary5.LogicalTool)t).Result)
							{
								tool.ForeColor = Color.Green;
							}
							else
							{
								tool.ForeColor = Color.Red;
							}		
							logicalToolsNode.Nodes.Add(tool);
						}
					}
				}
				//Aggiunta del nodo in testa
				rootNode.Nodes.Add(logicalToolsNode);
			}
			
			//Aggiungo il nodo dell'ispezione alla treeView
			treeView1.Nodes.Clear();
			// The old tree is swapped out only after the new one is complete.
			treeView1.Nodes.Add(rootNode);
			// The root shows its sections. Tools and logical tools are fully opened; camera,
			// trigger, lights and outputs stay collapsed.
			rootNode.Expand();
			toolsNode.ExpandAll();
			if (logicalToolsNode != null)
				logicalToolsNode.ExpandAll();
			treeView1.EndUpdate();
		}

		/// <summary>
		/// Maps a tool type to its icon index. Several types share an icon; for example RonchiTool
		/// uses the PM360 icon, and DistToolFilter and BracketPattern share the position icon.
		/// </summary>
		private int GetTreeViewIcon( ToolType ToolType )
		{
			switch( ToolType )
			{
				case ToolType.CaliperFilter:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolCaliperFilter;
				case ToolType.ContourFilter:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolContourMatchFilter;
				case ToolType.PM360:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolPM360;
				case ToolType.PattBrightness:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolBrightness;
				case ToolType.PattContrast:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolContrast;
				case ToolType.OCRCalibration:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolOCR;
				case ToolType.RacTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolBkgndSubtraction;
				case ToolType.DistToolFilter:
				case ToolType.BracketPattern:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolPosition;
				case ToolType.RamppingTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolRamping;
				case ToolType.AndTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolLogAnd;
				case ToolType.MaiorityTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolLogMajority;
				case ToolType.NAndTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolLogNand;
				case ToolType.NOrTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolLogNor;
				case ToolType.NotTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolLogNot;
				case ToolType.OrTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolLogOr;
				case ToolType.NXOrTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolLogXnor;
				case ToolType.XOrTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolLogXor;
				case ToolType.RonchiTool:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolPM360;
				case ToolType.BarcodeRead:
                case ToolType.BarcodeRead2:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolBarcode;
				case ToolType.DataMatrix:
				case ToolType.OCRVerification:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolDataMatrix;
				case ToolType.PattMatchCount:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolPattMatchCount;
                case ToolType.DoubleContourCounter:
                    return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolDoubleContourCounter;
                case ToolType.ContourDoubleMatchTool:
                    return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolContourDoubleMatch;
                case ToolType.DetectFinder:
                    return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolDetectFinder;
                case ToolType.QRCODE:
                    return (int)WPFResourceLibrary.Shared.TreeViewIcons.ToolQRCODE;
                // Unsupported and unknown tool types get the generic tree icon instead of
                // throwing.
                case ToolType.ToolNotSupported:
				default:
					return (int)WPFResourceLibrary.Shared.TreeViewIcons.TreeView;
			}
		}

		#endregion

		#region ************************************ Eventi

		/// <summary>
		/// Seleziona uno strumento
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeView1_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
		{
			NodeSelected(e.Node);
		}
		/// <summary>
		/// Recupera eventuali risultati per il nodo selezionato
		/// </summary>
		/// <param name="selectedNode"></param>
		private void NodeSelected(TreeNode selectedNode)
		{
			// A click can arrive with no node, in which case nothing is raised.
			if (selectedNode == null)
				return;
			//Seleziono il tool
			Console.WriteLine("Selezionato nodo: " + selectedNode.Text + " " + selectedNode.Level);
			// Levels are counted from the inspection root (0): 1 is a section, 2 an item, 3 a
			// detail line. Sections are recognised by comparing their text with the current
			// localized names, ignoring case. An empty result means no selection event is raised.
			string clickedNode = "";
			//Est: Se click del tipo nomeStrumento->+->nomeParametro o click su nomeTool e sono dentro a dei tools
			if(selectedNode.Level == 2 && selectedNode.Parent.Text.ToUpper().Equals(toolsNodeName.ToUpper()))//Click su nome tool
				clickedNode = selectedNode.Text;
			if(selectedNode.Level == 3 && selectedNode.Parent.Parent.Text.ToUpper().Equals(toolsNodeName.ToUpper()))//Click su nome Parameteo
				clickedNode = selectedNode.Parent.Text;
			//Est: Se click del tipo nomeStrumento->+->nomeParametro o click su nomeTool e sono dentro a delle logiche
			if(selectedNode.Level == 2 && selectedNode.Parent.Text.ToUpper().Equals(logicalToolsNodeName.ToUpper()))//Click su nome tool
				clickedNode = selectedNode.Text;
			if(selectedNode.Level == 3 && selectedNode.Parent.Parent.Text.ToUpper().Equals(logicalToolsNodeName.ToUpper()))//Click su nome Parameteo
				clickedNode = selectedNode.Parent.Text;
			//Verifica se single out o out
			if(selectedNode.Level == 1 && selectedNode.Text.ToUpper().Equals(outNodeName.ToUpper()))//Click su nome top out
				clickedNode = "OUTPUT";
			// A single output is reported by its Name, e.g. "OUTPUT2", not by its translated text.
			// A detail line under it reports its parent's Name, and the outputs section itself
			// reports "OUTPUT".
			if(selectedNode.Level == 2 && selectedNode.Parent.Text.ToUpper().Equals(outNodeName.ToUpper()))//Click su nome uscita
				clickedNode = selectedNode.Name;
			if(selectedNode.Level == 3 && selectedNode.Parent.Parent.Text.ToUpper().Equals(outNodeName.ToUpper()))//Click su nome Parameteo
				clickedNode = selectedNode.Parent.Name;
			// Only clicks on tools, logical tools and outputs raise UITool_Selection. Clicks on
			// camera, trigger, lights, version or model type raise nothing.
			if (!clickedNode.Equals(""))
					//Attivo evento selezione nodo
					ActivateUserEvent(new UserEventArgs((int)StepEvents.UI_Selection,(int)StepEvents.UITool_Selection,clickedNode));
		}

		/// <summary>
		/// Losing focus raises UIJobExplorer_Loaded with no payload, every time.
		/// </summary>
		private void treeView1_LostFocus(object sender, System.EventArgs e)
		{
			//Attivo sinchronization
			ActivateUserEvent(new UserEventArgs((int)StepEvents.UI_Loaded,(int)StepEvents.UIJobExplorer_Loaded,null));
		}
		#endregion

		#region ************************************ Proprieta' private

		/// <summary>
		/// Imposta la culture corrente utilizzata ed aggiorna la visualizzazione
		/// </summary>
		public System.Globalization.CultureInfo Culture
		{
			get 
			{
				return culture;
			}
			set
			{
				// The field must be set before UpdateCulture, which reads it for every resource
				// lookup and then rebuilds the tree in the new language. A null culture makes
				// ResourceManager fall back to the current UI culture.
				culture = value;
				UpdateCulture();
			}
		}
		#endregion
		#region ************************************ Costruttore e Distruttore

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SVSJobExplorer));
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("No Inspection loaded");
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.Images.SetKeyName(0, "1");
			this.imageList1.Images.SetKeyName(1, "2");
			this.imageList1.Images.SetKeyName(2, "5");
			this.imageList1.Images.SetKeyName(3, "3");
			this.imageList1.Images.SetKeyName(4, "4");
			this.imageList1.Images.SetKeyName(5, "width_16x16.png");
			this.imageList1.Images.SetKeyName(6, "brightness_16x16.png");
			this.imageList1.Images.SetKeyName(7, "contourmatch_16x16.png");
			this.imageList1.Images.SetKeyName(8, "contrast_16x16.png");
			this.imageList1.Images.SetKeyName(9, "edgecount_16x16.png");
			this.imageList1.Images.SetKeyName(10, "patternmatch_16x16.png");
			this.imageList1.Images.SetKeyName(11, "position_16x16.png");
			this.imageList1.Images.SetKeyName(12, "ocv_16x16.png");
			this.imageList1.Images.SetKeyName(13, "and_16x16.png");
			this.imageList1.Images.SetKeyName(14, "majority_16x16.png");
			this.imageList1.Images.SetKeyName(15, "nand_16x16.png");
			this.imageList1.Images.SetKeyName(16, "nor_16x16.png");
			this.imageList1.Images.SetKeyName(17, "not_16x16.png");
			this.imageList1.Images.SetKeyName(18, "or_16x16.png");
			this.imageList1.Images.SetKeyName(19, "xnor_16x16.png");
			this.imageList1.Images.SetKeyName(20, "xor_16x16.png");
			this.imageList1.Images.SetKeyName(21, "pm360_16x16.png");
			this.imageList1.Images.SetKeyName(22, "barcode_16x16.png");
			this.imageList1.Images.SetKeyName(23, "datamatrix_16x16.png");
			this.imageList1.Images.SetKeyName(24, "patternmatch_count_16x16.png.png");
			this.imageList1.Images.SetKeyName(25, "contour_counter_trans.gif");
			this.imageList1.Images.SetKeyName(26, "contour_match_trans.gif");
			this.imageList1.Images.SetKeyName(27, "detect_finder_trans.gif");
            this.imageList1.Images.SetKeyName(28, "qrcode_16x16.png");
			// 
			// treeView1
			// 
			this.treeView1.LineColor = System.Drawing.Color.Black;
			treeNode2.Name = "Node0";
			treeNode2.Text = "No Inspection loaded";
			this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																		  treeNode2});
			this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
			this.treeView1.LostFocus += new System.EventHandler(this.treeView1_LostFocus);
			// 
			// JobExplorer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "SVSJobExplorer";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

        /// <summary>
        /// delegate to update the culture
        /// </summary>
        private delegate void UpdateCultureCallBack ();
        /// <summary>
        /// delegate to update the fast result
        /// </summary>
        private delegate void UpdateFastResultCallBack ();
        /// <summary>
        /// delegate to update the second result
        /// </summary>
        private delegate void UpdateResult2CallBack ();
        /// <summary>
        /// delegate to update result
        /// </summary>
        private delegate void UpdateResultCallBack ();
        /// <summary>
        /// delegate to update view
        /// </summary>
        private delegate void UpdateViewCallBack ();
    }
}
