  /*
   * Collects hardware and Windows version details through WMI queries and a native product-type
   * call, and writes them as two tables inside one section of an XML document built through
   * XmlHelper. Execute creates the shared helper, opens the document and the section, then calls
   * GetSystemSummary and GetOperatingSystem in that order. Each collector opens its own table and
   * a single row, inserts values, then closes the row and the table before returning. Both
   * collectors depend on the static helper having been assigned by Execute first. Missing WMI
   * properties become "Unknown" or a numeric default. Any exception ends collection with a return
   * of 1, and CloseXml is still called.
   */
  using System;
  using System.Text.RegularExpressions;
  using System.Runtime.InteropServices;
  using System.Security.Principal;
  using System.Management;
  using Provider.Util;

  namespace taltaVel
  {
    /// <summary>
    /// Holds no instance state: every member is static and shares the helper field, so a second
    /// Execute running at the same time would replace the helper the first one is writing through.
    /// </summary>
    class Program
    {
      /// <summary>
      /// Assigned by Execute before either collector runs; the collectors write through it without
      /// null checks, so calling them while it is still null throws.
      /// </summary>
      private static XmlHelper helper = null;

      /// <summary>
      /// Native call used only in the branch for OS major version 6 and above; it takes the OS and
      /// service-pack major/minor numbers and writes a product-type code into ProductType. Its int
      /// return counts as success when it is exactly 1 in the Vista and Windows 7 checks, and when
      /// it is nonzero in the check for minor 2 and above.
      /// </summary>
      [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall)]
      public static extern int GetProductInfo(uint osmaj,
                                              uint osmin,
                                              uint spmaj,
                                              uint spmin,
                                              ref uint ProductType);


      /// <summary>
      /// This function is used to collect System Information
      /// </summary>
      static int
        GetSystemSummary()
      {
        // Seven columns fit one instance per query: three values from Win32_ComputerSystem, two
        // from Win32_BIOS, Current User and UUID. Extra instances from any query add more values
        // to the same row.
        helper.CreateTable("GaltaNo");
        helper.InsertCols(7);
        string UserName = null;
        string val = null;
        Object obj;

        helper.CreateRow();

        /*
         * Get the Computer System Information
         * Name is unqie system identification
         * Manufacturer is System Vendor
         * Model is System Model
         */

        ManagementObjectSearcher searcher = new
          ManagementObjectSearcher("select * from Win32_ComputerSystem");
        // Each instance writes Name, Manufacturer and Model at once but only keeps the user name.
        // That name is written after the BIOS values, so the row order is name, vendor, model,
        // serial, BIOS, user, UUID.
        foreach(ManagementObject queryObj in searcher.Get())
        {
          obj = queryObj.Properties["Name"].Value;
          // A null property and an empty string both end up as "Unknown"; the same two-step
          // pattern repeats for the properties below.
          val = obj==null? "Unknown" : obj.ToString();

          if (val.Length ==0)
          {
            val = "Unknown";
          }
          helper.InsertSTR("Computer Name", val);

          obj = queryObj.Properties["Manufacturer"].Value;
          val = obj==null? "Unknown" : obj.ToString();

          if (val.Length ==0)
          {
            val = "Unknown";
          }
          helper.InsertASC("System Vendor", val);

          obj = queryObj.Properties["Model"].Value;
          val = obj==null? "Unknown" : obj.ToString();

          if (val != null && val.Length ==0)
          {
            val = "Unknown";
          }

          helper.InsertASC("System Model", val);

          obj = queryObj.Properties["UserName"].Value;
          val = obj==null? "Unknown" : obj.ToString();

          if (val.Length ==0)
          {
            val = "Unknown";
          }
          //"Domain\User"
          //Remove the Domain and set only the local user
          UserName = Regex.Replace(val, @"(.+)(\\)(.+)", "$3");
        }


        /*
         * Get the system serial number of the box.
         */

        searcher = new
          ManagementObjectSearcher("select * from Win32_BIOS");
        foreach(ManagementObject queryObj in searcher.Get())
        {
          obj = queryObj.Properties["SerialNumber"].Value;
          val = obj == null ? "Unknown" : obj.ToString();

          // The blank test runs on a copy with spaces stripped, but the inserted value keeps its
          // spaces: "   " becomes "Unknown", while " AB12 " is written as " AB12 ".
          string noSpaces = val.Replace(" ","");
          //Problem with 'To String Cast' n some system serial is shown as blank(space)
          if (noSpaces.Length == 0)
          {
            val = "Unknown";
          }

          if(val.Length == 0)
          {
            val = "Unknown";
          }

          helper.InsertASC("System Serial Number", val);

          obj = queryObj.Properties["Caption"].Value;
          val = obj==null? "Unknown" : obj.ToString();

          if(val.Length == 0)
          {
            val = "Unknown";
          }
          Object versionObj = queryObj.Properties["Version"].Value;
          string biosVersion = versionObj==null? "Unknown" : versionObj.ToString();

          if(biosVersion.Length == 0)
          {
            biosVersion = "Unknown";
          }

          // A generic caption is replaced by the Version property. Caption "Default System BIOS"
          // with Version "V1.0" writes "V1.0"; any other caption is written as it is, and Version
          // is not used.
          if(val.Equals("Default System BIOS"))
          {
            val = biosVersion;
          }
          helper.InsertASC("BIOS Version", val);
        }

        helper.InsertSTR("Current User", UserName);

        /*
         * Get the UUID from Computer System Product class.
         */

        searcher = new
          ManagementObjectSearcher("select * from Win32_ComputerSystemProduct");
        foreach(ManagementObject queryObj in searcher.Get())
        {
          obj = queryObj.Properties["UUID"].Value;
          val = obj==null? "Unknown" : obj.ToString();
          // Dashes are removed before the blank test, so "AB-CD" is written as "ABCD", and a value
          // made only of dashes and spaces becomes "Unknown".
          val = val.Replace("-","");
          string noSpaces = val.Replace(" ","");

          //Problem with 'To String Cast' n some uuid is shown as blank(space)
          if (noSpaces.Length == 0)
          {
            val = "Unknown";
          }

          if(val.Length == 0)
          {
            val = "Unknown";
          }

          helper.InsertASC("UUID", val);
        }

        /*
         * Close Row
         * Close Table
         */

        helper.CloseRow();
        helper.CloseTable();
        // Always returns 0; failures surface as exceptions, which Execute catches.
        return 0;
      }


      /// <summary>
      /// This function is used to collect Operating System info
      /// </summary>
      static int
        GetOperatingSystem()
      {
        /*
         * Create Operating System Table
         */

        helper.CreateTable("Operating System");
        // The table is declared with 9 columns: each Win32_OperatingSystem instance inserts nine
        // values into the single row opened below.
        helper.InsertCols(9);

        /*
         * Create OS Version Row
         */

        helper.CreateRow();

        /*
         * Get the OS Arhitecture and CPU Name
         */

        uint maj = 0, min = 0, spmaj = 0, spmin = 0;
        ushort Architecture = 0;
        ushort AddressWidth = 0;
        ManagementObjectSearcher searcherforprocessor = new
          ManagementObjectSearcher("select * from Win32_Processor");
        string cpu = "Unknown";
        // Every processor instance overwrites Architecture, AddressWidth and cpu, so with several
        // processors the last instance returned wins. With no instances they stay 0, 0 and
        // "Unknown".
        foreach(ManagementObject queryObj in searcherforprocessor.Get())
        {
          Object propertyValue = queryObj.Properties["Architecture"].Value;
          // A null property is parsed as "0", so a missing Architecture maps to "x86" in the
          // switch below.
          string value = propertyValue==null? "0" : propertyValue.ToString();
          Architecture = UInt16.Parse(value);
          propertyValue = queryObj.Properties["AddressWidth"].Value;
          value = propertyValue==null? "0" : propertyValue.ToString();
          AddressWidth = UInt16.Parse(value);
          propertyValue = queryObj.Properties["Description"].Value;
          cpu = propertyValue==null? "Unknown" : propertyValue.ToString();

        }

        string arch, val;
        Object obj;
        // Codes without a case, such as 5, fall through to "Unknown".
        switch(Architecture )
        {
          case 0:
            arch = "x86";
            break;
          case 1:
            arch = "MIPS";
            break;
          case 2:
            arch = "Alpha";
            break;
          case 3:
            arch = "PowerPC";
            break;
          case 6:
            arch = "IPF";
            break;
          case 9:
            arch = "x64";
            break;
          case 10:
            arch = "WOW64";
            break;
          default:
            arch = "Unknown";
            break;
        }

        /*
         * Get the OS Version
         */

        System.OperatingSystem osver = System.Environment.OSVersion;

        // Version numbers come from Environment.OSVersion rather than WMI. maj and min feed
        // GetProductInfo, and the same source drives the version tests and the Version column.
        maj = (uint)osver.Version.Major;
        min = (uint)osver.Version.Minor;

        /*
         * Get the OS version Information from Win32_OperatingSystem class
         */
        ManagementObjectSearcher searcherforos = new
          ManagementObjectSearcher("select * from Win32_OperatingSystem");
        // Each OS instance inserts its values in a fixed order, ending with the processor values
        // gathered above. Those processor values are repeated if WMI returns more than one
        // instance.
        foreach(ManagementObject objos in searcherforos.Get())
        {
          obj = objos.Properties["Manufacturer"].Value;
          // Here a missing property is passed on as null rather than "Unknown".
          val = obj==null? null : obj.ToString();

          helper.InsertASC("Vendor", val);

          obj = objos.Properties["Caption"].Value;
          val = obj==null? null : obj.ToString();

          helper.InsertASC("Name", val);

          val = osver.Version.Major.ToString() + "." + osver.Version.Minor.ToString(); //version

          helper.InsertASC("Version", val);

          obj = objos.Properties["BuildNumber"].Value;
          val = obj==null? null : obj.ToString();

          helper.InsertASC("Build", val);

          obj = objos.Properties["CSDVersion"].Value;
          val = obj==null? null : obj.ToString();

          // The raw CSDVersion is kept for the service-pack suffix and the 98 SE test; null means
          // no service-pack string was reported.
          string ServicePack = val;
          helper.InsertASC("Service Level", val);

          obj = objos.Properties["OSType"].Value;
          // A missing OSType defaults to 18, which takes the NT branch of the switch below.
          val = obj==null? "18" : obj.ToString();

          ushort OSType = UInt16.Parse(val);

          uint prodtype = 1;
          try
          {
            // When reading or parsing fails, the product type falls back to 1, which makes a
            // Windows 2000 system report "-PRO".
            obj = objos.Properties["ProductType"].Value;
            val = obj==null? "1" : obj.ToString();

            prodtype = UInt32.Parse(val);
          }
          catch (Exception)
          {
            // ProductType not defined before Windows XP
            prodtype = 1;
          }

          // 512 is the fallback only when reading or parsing throws; a null SuiteMask yields 0
          // instead. The mask is used for Windows XP, where bit 512 selects "-HOME", and for
          // Windows 2000 non-workstations, where bit 2 selects "-ADVSRV".
          uint suitemask = 512u;
          try
          {
            obj = objos.Properties["SuiteMask"].Value;
            val = obj==null? "0" : obj.ToString();

            suitemask = UInt32.Parse(val);
          }
          catch (Exception)
          {
            // SuiteMask not defined before Windows XP
            suitemask = 512u;
          }

          obj = objos.Properties["ServicePackMajorVersion"].Value;
          val = obj==null? null : obj.ToString();

          Object objserviceminor = objos.Properties["ServicePackMinorVersion"].Value;
          string minorvalue = objserviceminor==null ? null : objserviceminor.ToString();

          // Stays 0 when ServicePackMajorVersion is null, and a zero major suppresses the suffix
          // below.
          uint SPMajorVersion = 0;
          if (val != null)
          {
            SPMajorVersion = UInt32.Parse (val);
          }

          string spverstr = null;

          //According to MSDN , this should be also checked with the key CSDVersion
          //If ServicePack is defined in OS that is the CSDVersion defined ..
          //Reference:https://msdn.microsoft.com/en-us/library/windows/desktop/ms724833(v=vs.85).aspx

          if(( ServicePack != null) && (SPMajorVersion != 0) &&(val != null))
          {
            // The suffix needs a non-null CSDVersion and a nonzero major: a major of 2 gives
            // ".SP2", which is later appended to the product code, as in "WXP-PRO.SP2".
            spverstr = ".SP";
            spverstr += val;
          }

          if (val != null)
          {
            // spmaj and spmin are passed to GetProductInfo and stay 0 when their properties are
            // null.
            spmaj = UInt16.Parse (val);
          }

          if (minorvalue != null)
          {
            spmin = UInt16.Parse (minorvalue);
          }
          string prod = null;
          // Only 17 and 18 can produce a product code; any other OSType leaves prod null, and that
          // null is inserted as the OS value.
          switch(OSType)
          {
            case 17: /* VER_NT_WORKSTATION */

              /* Window 98 or Window Millenium */
              if (osver.Version.Major == 4 && osver.Version.Minor == 10)
              {
                // A CSDVersion whose second character is 'A' or 'B' adds "SE", e.g. "98SE".
                prod = "98";

                /* Check for Second Edition */
                if (ServicePack != null && ServicePack.Length >= 2)
                {
                  if (ServicePack[1] == 'A' || ServicePack[1] == 'B')
                  {
                    prod += "SE";
                  }
                }
              }

              // Within case 17, versions other than 4.10 and 4.90 leave prod null.
              if (osver.Version.Major == 4 && osver.Version.Minor == 90)
              {
                prod = "ME";
              }
              break;
            case 18: /* VER_NT_SERVER  */

              // "NT" remains only when none of the version tests below matches, for example on
              // version 4.0.
              prod = "NT";

              /* Windows 2000 */
              if(osver.Version.Major == 5 && osver.Version.Minor == 0)
              {
                prod = "W2K";
                // Product type 1 gives "W2K-PRO"; otherwise a SuiteMask with bit 2 set gives
                // "W2K-ADVSRV", and anything else gives "W2K-SRV".
                if (prodtype == 1)
                {
                  prod += "-PRO";
                }
                else if ((suitemask & 2u) != 0)
                {
                  prod += "-ADVSRV";
                }
                else
                {
                  prod += "-SRV";
                }
              }

              /* Windows XP */
              if(osver.Version.Major == 5 && osver.Version.Minor == 1)
              {
                prod = "WXP";
                /* this is is HOME or PRO */
                if ((suitemask & 512u) != 0)
                {
                  prod += "-HOME";
                }
                else
                {
                  prod += "-PRO";
                }
              }

              if (osver.Version.Major == 5 && osver.Version.Minor == 2)
              {
                // 5.2 is always reported as "W2K3-STD", whatever the product type or suite mask.
                prod = "W2K3-STD";
              }

              // Only the minor number is tested inside this branch, so every major of 6 or above
              // is classified by minor alone, but for Vista, which is 6.0 only.
              if (osver.Version.Major >= 6 )
              {
                /* Vista Checks */
                if (osver.Version.Major == 6 && osver.Version.Minor == 0)
                {
                  try
                  {
                    uint productType = 0;

                    // productType is used only when the call returns exactly 1. Any other return,
                    // any exception and any code without a case give "VS-BUS"; for example,
                    // productType 3 yields "VS-HOMEPREM".
                    int result =  GetProductInfo(maj, min, spmaj, spmin, ref productType );
                    if (result == 1)
                    {
                      switch (productType)
                      {
                        case 1:
                          prod = "VS-HOMEULT";
                          break;
                        case 2:
                        case 5:
                          prod = "VS-HOMEBASIC";
                          break;
                        case 3:
                          prod = "VS-HOMEPREM";
                          break;
                        case 6:
                        case 16:
                          prod = "VS-BUS";
                          break;
                        case 4:
                          prod = "VS-ENT";
                          break;
                        case 11:
                          prod = "VS-STARTER";
                          break;
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                        case 17:
                        case 18:
                        case 19:
                        case 20:
                        case 21:
                        case 22:
                        case 23:
                        case 24:
                        case 25:
                          /* Win2k8 Server */
                          prod = "WINSRV2K8";
                          break;
                        default:
                          prod = "VS-BUS";
                          break;
                      }
                    }
                    else
                    {
                      prod = "VS-BUS";
                    }
                  }
                  catch (Exception)
                  {
                    prod = "VS-BUS";
                  }
                }

                /* Windows7 Checks*/
                if (osver.Version.Minor == 1)
                {
                  try
                  {
                    uint productType = 0;

                    // As in the Vista check, only a return of 1 is used. A failed call, an
                    // exception or an unmatched code gives "WIN7-PRO": productType 26 yields
                    // "WIN7-HOMEPREM", while 47 yields "WIN7-PRO".
                    int result =  GetProductInfo(maj, min, spmaj, spmin, ref productType );
                    if (result == 1)
                    {
                      switch (productType)
                      {
                        case 1:
                        case 28:
                          prod = "WIN7-ULT";
                          break;
                        case 6:
                        case 16:
                          prod = "WIN7-BUS";
                          break;
                        case 4:
                        case 27:
                          prod = "WIN7-ENT";
                          break;
                        case 2:
                        case 5:
                          prod = "WIN7-HOMEBASIC";
                          break;
                        case 3:
                        case 26:
                          prod = "WIN7-HOMEPREM";
                          break;
                        case 11:
                          prod = "WIN7-STARTER";
                          break;
                        case 48:
                        case 49:
                          prod = "WIN7-PRO";
                          break;
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                        case 17:
                        case 18:
                        case 19:
                        case 20:
                        case 21:
                        case 22:
                        case 23:
                        case 24:
                        case 25:
                        case 29:
                        case 30:
                        case 31:
                        case 32:
                        case 33:
                        case 34:
                        case 35:
                        case 36:
                        case 37:
                        case 38:
                        case 39:
                        case 40:
                        case 41:
                        case 42:
                        case 43:
                        case 44:
                        case 45:
                        case 46:
                          /* WinSrv2008 R2 */
                          prod = "WINSRV2K8-R2";
                          break;
                        default:
                          /* Defaulting to Pro */
                          prod = "WIN7-PRO";
                          break;
                      }
                    }
                    else
                    {
                      /* Defaulting to Pro */
                      prod = "WIN7-PRO";
                    }
                  }
                  catch (Exception)
                  {
                    /* Defaulting to Pro */
                    prod = "WIN7-PRO";
                  }
                }
                // Every minor of 2 and above shares one mapping. Here any nonzero return is
                // accepted, and every code outside the two listed groups, as well as failures and
                // exceptions, yields "WIN8".
                if (osver.Version.Minor >= 2)
                {
                  try
                  {
                    uint productType = 0;
                    int result =  GetProductInfo(maj, min, spmaj, spmin, ref productType );
                    if (result != 0)
                    {
                      switch (productType)
                      {
                        case 4:
                        case 27:
                        case 70:
                          prod = "WIN8-ENT";
                          break;
                        case 48:
                        case 49:
                        case 69:
                        case 103:
                          prod = "WIN8-PRO";
                          break;
                        default:
                          /* WinSrv2012 rest unknown */
                          prod = "WIN8";
                          break;
                      }
                    }
                    else
                    { /* Defaulting to Win8 */
                      prod = "WIN8";
                    }


                  }
                  catch (Exception)
                  {/* Defaulting to Win8 */
                    prod = "WIN8";
                  }
                }
              }
              /* Service Pack may apply to this */
              if (spverstr != null)
              {
                // The suffix is added only in this NT branch, after whichever version test set
                // prod, so a case-17 product never carries it.
                prod += spverstr;
              }
              break;
          }

          helper.InsertASC("OS", prod);
          helper.InsertASC("CPU Architecture", arch);
          helper.InsertASC("CPU Address Width", AddressWidth.ToString());

          helper.InsertSTR("CPU Family", cpu);
        }

        /*
         * Close OS Version Row
         * Close Table
         */

        helper.CloseRow();
        helper.CloseTable();
        // Always returns 0, as GetSystemSummary does; a non-numeric OSType or service-pack value
        // throws out to Execute.
        return 0;
      }

      /// <summary>
      /// Function that executes the functions to get the summary info
      /// </summary>
      static public int Execute(string path)
      {
        // Constructs the XML doc
        try
        {
          // A new helper is created on every call and stored in the static field that both
          // collectors write through.
          helper = new XmlHelper();

          // Calls are nested: the document first, then the section, then one table per collector.
          // Tables are written in the order of the two calls, so the system summary comes first.
          helper.CreateXml(path);
          helper.CreateSection("GALTANO");
          GetSystemSummary();
          GetOperatingSystem();
          //Completes the sections
          helper.CloseSection();

        }
        catch(Exception)
        {
          // An exception from the helper, a WMI query or a parse ends collection here with 1, and
          // any table not yet written is left out. The finally block still runs before the method
          // returns.
          return 1;
        }
        finally
        {
          // Completes the XML document
          helper.CloseXml();
        }

        // Reached only when both collectors and CloseSection complete without throwing.
        return 0;
      }
      /// <summary>
      /// args are not read; output always goes to "test.xml".
      /// </summary>
      static int Main(string[] args)
      {
        // The return code is the process exit code, so a failure is not reported as success.
        return Execute("test.xml");
      }
    }
  }
