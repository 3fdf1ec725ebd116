/*
 * Stand-in for the Windows print spooler, winspool.drv, and for the slide printer's port behind
 * it. It holds only the functions that src/PrintLabel.cs imports. A printer named NAME is two
 * files in the folder that WINSPOOL_STUB_DIR names (the current folder when unset): every byte
 * written to NAME is appended to NAME.out, and a read returns the bytes of NAME.in from its start.
 * Build: gcc -shared -fPIC -o libwinspool.drv.so winspool.c
 */
#include <stdio.h>
#include <stdlib.h>

typedef struct
{
  char path[4096];
} Printer;

/* Builds the path of the printer's file with the given ending. */
static void printer_file(const Printer *printer, const char *ending, char *file, size_t size)
{
  snprintf(file, size, "%s%s", printer->path, ending);
}

int OpenPrinterA(const char *name, Printer **handle, void *defaults)
{
  const char *dir = getenv("WINSPOOL_STUB_DIR");
  Printer *printer;

  (void)defaults;
  if (name == NULL || handle == NULL)
  {
    return 0;
  }
  printer = calloc(1, sizeof(Printer));
  if (printer == NULL)
  {
    return 0;
  }
  snprintf(printer->path, sizeof(printer->path), "%s/%s", dir != NULL && *dir ? dir : ".", name);
  *handle = printer;
  return 1;
}

int ClosePrinter(Printer *printer)
{
  free(printer);
  return 1;
}

int StartDocPrinterA(Printer *printer, unsigned int level, void *docInfo)
{
  (void)level;
  (void)docInfo;
  return printer != NULL;
}

int EndDocPrinter(Printer *printer)
{
  return printer != NULL;
}

int StartPagePrinter(Printer *printer)
{
  return printer != NULL;
}

int EndPagePrinter(Printer *printer)
{
  return printer != NULL;
}

int WritePrinter(Printer *printer, const void *bytes, unsigned int count, unsigned int *written)
{
  char file[4200];
  FILE *out;

  *written = 0;
  printer_file(printer, ".out", file, sizeof(file));
  out = fopen(file, "ab");
  if (out == NULL)
  {
    return 0;
  }
  *written = (unsigned int)fwrite(bytes, 1, count, out);
  return fclose(out) == 0 && *written == count;
}

int ReadPrinter(Printer *printer, void *bytes, unsigned int count, unsigned int *read)
{
  char file[4200];
  FILE *in;

  *read = 0;
  printer_file(printer, ".in", file, sizeof(file));
  in = fopen(file, "rb");
  if (in == NULL)
  {
    return 0;
  }
  *read = (unsigned int)fread(bytes, 1, count, in);
  fclose(in);
  return 1;
}
