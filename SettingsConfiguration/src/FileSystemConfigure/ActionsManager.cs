/*
 * Decides which file paths to keep, using behaviors stored in a settings database per file
 * extension and per attribute flag, and also exposes the repository calls that edit those rules.
 * FilterPaths reloads the attribute and type lists, resolves each existing file to a behavior
 * through GetBehaviorByPath, and then keeps the file on Do, asks AskBehaviorEvent handlers on Ask,
 * and drops it otherwise. Resolution takes the heaviest matching attribute rule and the
 * extension's rule, and prefers the attribute only when it is strictly heavier. The other public
 * methods pass straight to the repositories; where an ID is needed they first convert a Behaviors
 * value to its stored Behavior row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Reflection;

using SettingsConfiguration.DataModel;
using SettingsConfiguration.MethodConfigure;

namespace SettingsConfiguration.FileSystemConfigure
{
	/// <summary>
	/// Filters file paths by the behaviors stored per extension and per attribute. Answers the user
	/// asks to remember are kept in _sessionBehaviors for the life of this instance.
	/// </summary>
	public class ActionsManager : IDisposable
	{
		/// <summary>
		/// Both constructors build all four repositories the same way: either all with the given
		/// connection string or all with their parameterless constructors.
		/// </summary>
		private readonly BehaviorRepository _behaviorRepository;
		private readonly FileAttributesRepository _fileAttributesRepository;
		private readonly FileTypesRepository _fileTypesRepository;
		private readonly MethodsRepository _methodsRepository;

		/// <summary>
		/// These are the attribute and type rule lists that GetBehaviorByPath reads; they load in
		/// the constructors and reload at the start of each FilterPaths, so a direct
		/// GetBehaviorByPath call uses whatever was loaded last.
		/// </summary>
		private IEnumerable<FileAttribute> _cachedFileAttributes;
		private IEnumerable<FileType> _cachedFileTypes;
		/// <summary>
		/// Remembered answers, keyed by lowercased extension plus the exact attribute set. They
		/// persist across FilterPaths calls and are added only when the handler sets isRemember.
		/// </summary>
		private readonly Dictionary<Tuple<string, FileAttributes>, Behaviors> _sessionBehaviors = 
			new Dictionary<Tuple<string, FileAttributes>, Behaviors>();
		/// <summary>
		/// Per-call cache, replaced at the start of each FilterPaths so rule changes made between
		/// calls are picked up.
		/// </summary>
		private Dictionary<Tuple<string, FileAttributes>, Behaviors> _cachedBehaviors = 
			new Dictionary<Tuple<string, FileAttributes>, Behaviors>();
		
		/// <summary>
		/// Returned when a path is missing or no attribute or type rule applies, and used as the
		/// fallback when a looked-up behavior row is absent.
		/// </summary>
		private Behaviors _defaultFileBehaviors;

		/// <summary>
		/// Starts as a no-op handler, so raising it needs no null check; with no real subscriber
		/// isDo stays false and Ask files are dropped.
		/// </summary>
		public event EventHandler<AskBehaviorEventArgs> AskBehaviorEvent = (s, e) => { };

		/// <summary>
		/// use default database connection string
		/// </summary>
		public ActionsManager()
		{
			_fileAttributesRepository = new FileAttributesRepository();
			_fileTypesRepository = new FileTypesRepository();
			_behaviorRepository = new BehaviorRepository();
			_methodsRepository = new MethodsRepository();

			// Loading the rule lists here lets GetBehaviorByPath work before any FilterPaths call.
			_cachedFileAttributes = _fileAttributesRepository.GetAllFileAttributes();
			_cachedFileTypes = _fileTypesRepository.GetAllFileTypes();
		}
		/// <param name="connectionString">database connection string</param>
		public ActionsManager(string connectionString)
		{
			_fileAttributesRepository = new FileAttributesRepository(connectionString);
			_fileTypesRepository = new FileTypesRepository(connectionString);
			_behaviorRepository = new BehaviorRepository(connectionString);
			_methodsRepository = new MethodsRepository(connectionString);

			_cachedFileAttributes = _fileAttributesRepository.GetAllFileAttributes();
			_cachedFileTypes = _fileTypesRepository.GetAllFileTypes();
		}

		/// <summary>
		/// Returns, in input order, the paths of existing files whose resolved behavior is Do, or
		/// Ask answered with Do; missing files and any other behavior are dropped. A path listed
		/// twice is judged and returned twice.
		/// </summary>
		public IEnumerable<string> FilterPaths(IEnumerable<string> paths)
		{
			List<string> pathsFiltered = new List<string>();

			//		clear Cached By Pathes
			_cachedFileAttributes = _fileAttributesRepository.GetAllFileAttributes();
			_cachedFileTypes = _fileTypesRepository.GetAllFileTypes();
			// Behavior depends only on the lowercased extension and the exact attribute set, so
			// files sharing both are resolved once per call; for example, a.TXT and b.txt, both
			// Archive, share the key (".txt", Archive).
			_cachedBehaviors = new Dictionary<Tuple<string, FileAttributes>, Behaviors>();

			foreach (var path in paths)
				if (File.Exists(path))
				{
					string type = Path.GetExtension(path).ToLower();
					FileAttributes attributes = File.GetAttributes(path);
					Tuple<string, FileAttributes> item = new Tuple<string, FileAttributes>(type, attributes);

					Behaviors behavior;

					if (_cachedBehaviors.ContainsKey(item))
					{
						behavior = _cachedBehaviors[item];
					}
					else
					{
						behavior = GetBehaviorByPath(path);
						_cachedBehaviors.Add(item, behavior);
					}

					// Only Do and Ask have cases, so any other value leaves the path out.
					switch (behavior)
					{
						case Behaviors.Do:
							pathsFiltered.Add(path);
							break;
						case Behaviors.Ask:
							// A remembered answer replaces the prompt, and a remembered Skip drops
							// the path without asking.
							if (_sessionBehaviors.ContainsKey(item))
							{
								if (_sessionBehaviors[item] == Behaviors.Do)
								{
									pathsFiltered.Add(path);
								}
							}
							else
							{
								// Without a remembered answer, handlers are asked again for every
								// such file, even for repeated keys within one call.
								AskBehaviorEventArgs args = new AskBehaviorEventArgs();
								args.FileAttributes = attributes;
								args.FileType = type;
								AskBehaviorEvent(this, args);
								if (args.isDo)
								{
									pathsFiltered.Add(path);

									// Add cannot collide here, because this branch runs only when
									// the key is absent from _sessionBehaviors.
									if (args.isRemember)
									{									
										_sessionBehaviors.Add(item, Behaviors.Do);
									}
								}
								else
								{
									if (args.isRemember)
									{
										_sessionBehaviors.Add(item, Behaviors.Skip);
									}
								}

							}

							break;

					}
				}

			return pathsFiltered;
		}

		/// <summary>
		/// Lists the cached attribute rules whose stored flag value shares at least one bit with
		/// the file's attributes; a missing file gives an empty list.
		/// </summary>
		private IEnumerable<FileAttribute> GetFileAttributesByPath(string path)
		{
			List<FileAttribute> behaviorsByFileAttributes = new List<FileAttribute>();

			if (!File.Exists(path))
			{
				return behaviorsByFileAttributes;
			}

			FileAttributes attributes = File.GetAttributes(path);

			foreach (var item in _cachedFileAttributes)
			{
				// Any overlapping bit counts, so a rule stored for ReadOnly|Hidden matches a file
				// that is only ReadOnly.
				if ((item.Value & ((int)attributes)) != 0)
				{
					behaviorsByFileAttributes.Add(item);
				}
			}

			return behaviorsByFileAttributes;
		}
		/// <summary>
		/// Finds the cached type rule whose Type equals the file's extension, comparing lowercased
		/// forms, or returns null when the file is missing or nothing matches.
		/// </summary>
		private FileType GetFileTypeByPath(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}

			return _cachedFileTypes.FirstOrDefault(u => u.Type.ToLower() == Path.GetExtension(path).ToLower());
		}

		/// <summary>
		/// Resolves one file from the cached lists only, without consulting the database or
		/// _sessionBehaviors.
		/// </summary>
		public Behaviors GetBehaviorByPath(string path)
		{
			if (!File.Exists(path))
			{
				return _defaultFileBehaviors;
			}

			Behavior maxBehaviorAttribute = null;

			FileAttributes attributes = File.GetAttributes(path);

			foreach (var item in _cachedFileAttributes)
			{
				if ((item.Value & ((int)attributes)) != 0)
				{
					// Only the first linked behavior of each matching attribute rule is
					// considered.
					var behaviorFileAttribute = item.FileAttributeBehavior.FirstOrDefault();

					if (behaviorFileAttribute != null)
					{
						// The strict comparison keeps the earlier rule when weights are equal.
						if (maxBehaviorAttribute == null || maxBehaviorAttribute.Weights.Value < behaviorFileAttribute.Behavior.Weights.Value)
						{
							maxBehaviorAttribute = behaviorFileAttribute.Behavior;
						}
					}
				}
			}

			Behavior maxBehaviorType = null;

			var fileType = _cachedFileTypes.FirstOrDefault(u => u.Type.ToLower() == Path.GetExtension(path).ToLower());
			if (fileType != null)
			{
				var behaviorFileType = fileType.FileTypesBehavior.FirstOrDefault();

				if (behaviorFileType != null)
				{
					maxBehaviorType = behaviorFileType.Behavior;
				}
			}

			// The attribute wins only when strictly heavier: weights 5 against 3 return the
			// attribute's behavior, while 3 against 3 return the type's.
			if ((maxBehaviorAttribute != null) && (maxBehaviorType != null))
			{
				if (maxBehaviorAttribute.Weights.Value > maxBehaviorType.Weights.Value)
				{
					return maxBehaviorAttribute.Behaviors;
				}
				else
				{
					return maxBehaviorType.Behaviors;
				}
			}
			else if ((maxBehaviorAttribute == null) && (maxBehaviorType == null))
			{
				return _defaultFileBehaviors;
			}
			else if (maxBehaviorAttribute == null)
			{
				return maxBehaviorType.Behaviors;
			}
			else if (maxBehaviorType == null)
			{
				return maxBehaviorAttribute.Behaviors;
			}
			else
			{
				return _defaultFileBehaviors;
			}
		}

		/// <summary>
		/// Invokes with no arguments every public method of the object's runtime type whose name
		/// matches ignoring case, inherited ones such as ToString included. A matching method that
		/// takes parameters makes Invoke throw, and no match does nothing.
		/// </summary>
		public void InvokeMethodByName(MethodsInterface methodsInterface, string name)
		{
			foreach (MethodInfo currentMethodInfo in methodsInterface.GetType().GetMethods())
			{
				if (currentMethodInfo.Name.ToLower() == name.ToLower())
				{
					currentMethodInfo.Invoke(methodsInterface, null);
				}
			}
		}

		/// <summary>
		/// Runs the method named by a stored Methods row on methodsInterface.
		/// </summary>
		public void InvokeMethod(MethodsInterface methodsInterface, Methods method)
		{
			InvokeMethodByName(methodsInterface, method.Name);
		}

		public IEnumerable<Methods> GetAllMethods()
		{
			return _methodsRepository.GetAllMethods();
		}


		/// <summary>
		/// Reads the file type's behavior ID and then its Behavior row; if no row comes back, the
		/// result is _defaultFileBehaviors.
		/// </summary>
		public Behaviors GetBehaviorByFileType(FileType fileType)
		{
			return _behaviorRepository.GetBehaviorByID(_fileTypesRepository.GetBehaviorIDByFileType(fileType))?.Behaviors ?? _defaultFileBehaviors;
		}

		public Behaviors GetBehaviorByFileType(string fileType)
		{
			return _behaviorRepository.GetBehaviorByID(_fileTypesRepository.GetBehaviorIDByFileType(fileType))?.Behaviors ?? _defaultFileBehaviors;
		}

		public FileType FindFileType(string fileType)
		{
			return _fileTypesRepository.FindFileType(fileType);
		}

		/// <summary>
		/// Converts the action to its stored Behavior row's ID; an action with no row makes
		/// GetBehaviorByAction return null, and the ID access then throws.
		/// </summary>
		public void SetBehaviorByFileType(FileType fileType, Behaviors behavior)
		{
			_fileTypesRepository.SetBehaviorByFileType(fileType, GetBehaviorByAction(behavior).ID);
		}

		public void SetBehaviorByFileType(string fileType, Behaviors behavior)
		{
			_fileTypesRepository.SetBehaviorByFileType(fileType, GetBehaviorByAction(behavior).ID);
		}


		public void RemoveFileTypeBehavior(FileType fileType)
		{
			_fileTypesRepository.RemoveFileTypeBehavior(fileType);
		}

		public IEnumerable<FileType> GetAllFileTypes()
		{
			return _fileTypesRepository.GetAllFileTypes();
		}

		public FileType AddNewFileType(string type)
		{
			return _fileTypesRepository.AddNewFileType(type);
		}


		public void DeleteFileType(FileType fileType)
		{
			_fileTypesRepository.DeleteFileType(fileType);
		}

		public FileAttribute AddNewFileAttribute(FileAttributes fileAttributes, string description)
		{
			return _fileAttributesRepository.AddNewFileAttribute(fileAttributes, description);
		}

		public IEnumerable<FileAttribute> GetAllFileAttributes()
		{
			return _fileAttributesRepository.GetAllFileAttributes();
		}

		/// <summary>
		/// Uses the same conversion; the FileAttributes overload also throws when no attribute row
		/// has exactly those flags.
		/// </summary>
		public void SetBehaviorByFileAttribute(FileAttribute fileAttribute, Behaviors behavior)
		{
			_fileAttributesRepository.SetBehaviorByFileAttribute(fileAttribute, GetBehaviorByAction(behavior).ID);
		}
		
		public void SetBehaviorByFileAttribute(FileAttributes fileAttributes, Behaviors behavior)
		{
			_fileAttributesRepository.SetBehaviorByFileAttribute(fileAttributes, GetBehaviorByAction(behavior).ID);
		}

		public FileAttribute GetFileAttributeByIOAttributes(FileAttributes fileAttributes)
		{
			return _fileAttributesRepository.GetFileAttributeByAttribute(fileAttributes);
		}

		/// <summary>
		/// Returns the Behavior row rather than the enum, found through the attribute's first
		/// linked behavior.
		/// </summary>
		public Behavior GetBehaviorByFileAttribute(FileAttribute fileAttributes)
		{
			return _behaviorRepository.GetBehaviorByID(_fileAttributesRepository.GetBehaviorIDByFileAttribute(fileAttributes));
		}

		public Behavior GetBehaviorByFileAttribute(FileAttributes fileAttributes)
		{
			return _behaviorRepository.GetBehaviorByID(_fileAttributesRepository.GetBehaviorIDByFileAttribute(fileAttributes));
		}

		public void DeleteFileAttribute(FileAttribute fileAttribute)
		{
			_fileAttributesRepository.DeleteFileAttribute(fileAttribute);
		}

		public void RemoveFileAttributeBehavior(FileAttribute fileAttribute)
		{
			_fileAttributesRepository.RemoveFileAttributeBehavior(fileAttribute);
		}


		public IEnumerable<Behavior> GetAllBehaviors()
		{
			return _behaviorRepository.GetAllBehaviors();
		}

		public Behavior GetBehaviorByAction(Behaviors action)
		{
			return _behaviorRepository.GetBehaviorByAction(action);
		}

		#region IDisposable memebers

		public void Dispose()
		{
			Dispose(true);
		}

		~ActionsManager()
		{
			Dispose(false);
		}

		/// <summary>
		/// Both branches dispose the same three repositories, and the finalizer path only adds null
		/// checks; SuppressFinalize after an explicit Dispose keeps the finalizer from running it
		/// again.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				_fileAttributesRepository.Dispose();
				_fileTypesRepository.Dispose();
				_behaviorRepository.Dispose();
			}
			else
			{
				if (_fileAttributesRepository != null) _fileAttributesRepository.Dispose();
				if (_fileTypesRepository != null) _fileTypesRepository.Dispose();
				if (_behaviorRepository != null) _behaviorRepository.Dispose();
			}

			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
